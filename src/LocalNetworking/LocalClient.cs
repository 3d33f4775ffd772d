using System;

using FilterAPI.Networking;
using FilterAPI.Settings;

using System.Net;

namespace FilterBot.LocalNetworking
{
    /// <summary>
    /// The link to the local central service, at the address and port given by CentralBindIP and
    /// CentralBindPort.
    /// </summary>
    class LocalClient : Client, IDisposable
    {
        public LocalClient() : base(

            IPAddress.Parse( Program.Auth.ConfigValues["CentralBindIP"] ),
            Convert.ToInt32( Program.Auth.ConfigValues["CentralBindPort"] ),
            true)
        {
            
        }

        public override void Connected()
        {
            
        }

        public override void Received(byte[] Buffer)
        {
            using (Packet ServerPacket = new Packet(Buffer))
            {
                if (!ServerPacket.SetHeaderAndType())
                {
                    return;
                }

                if (Program.LocalHandlers.HasHandler(ServerPacket.Header, ServerPacket.Type))
                {
                    try
                    {
                        System.Reflection.MethodInfo Handler = Program.LocalHandlers.GetHandler(ServerPacket.Header, ServerPacket.Type);

                        Program.LocalHandlers.GetAction(Handler, new object[] { this, ServerPacket }).Invoke();
                    }
                    catch
                    {
                        this.SendPacket(ServerPacket);
                    }
                }
            }
        }

        public void SendPacket(Packet ServerPacket)
        {
            byte[] Buffer;

            // Packets on this link are built without a crypto, unlike login traffic.
            ServerPacket.ToArray(out Buffer);
            this.Send(Buffer);
        }

        public override void Disconnected()
        {
            // Each disconnect replaces Program.LocalClient with a fresh client; the old instance
            // is never reused.
            Program.LocalClient = new LocalClient();
        }
    }
}
