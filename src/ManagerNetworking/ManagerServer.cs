using System;
using System.Net;

using FilterAPI.Networking;
using FilterBot.ZoneNetworking;

namespace FilterBot.ManagerNetworking
{
    /// <summary>
    /// The world manager link for one account, created with the transfer key from the login.
    /// </summary>
    class ManagerServer : Client, IDisposable
    {
        public int nUserNo;
        public string sID;
        public string ZoneKey;
        public ushort RandomID;
        public ZoneServer Zone;

        public FiestaCrypto Crypto = null;

        public ManagerServer(int UserNo, string AccountID, string ZoneKey) : base(

            IPAddress.Parse( Program.Auth.ConfigValues["ManagerBindIP"] ),
            Convert.ToInt32( Program.Auth.ConfigValues["ManagerConnectPort"] ),
            false
            )
        {
            this.nUserNo = UserNo;
            this.sID = AccountID;
            this.ZoneKey = ZoneKey;
        }

        public void SendPacket(Packet ClientPacket)
        {
            byte[] Buffer;

            ClientPacket.ToArray(Crypto, out Buffer);
            this.Send(Buffer);
        }

        public override void Received(byte[] Buffer)
        {
            using (Packet ServerPacket = new Packet(Buffer))
            {
                if (!ServerPacket.SetHeaderAndType())
                {
                    return;
                }

                if (Program.ManagerHandlers.HasHandler(ServerPacket.Header, ServerPacket.Type))
                {
                    try
                    {
                        System.Reflection.MethodInfo Handler = Program.ManagerHandlers.GetHandler(ServerPacket.Header, ServerPacket.Type);

                        Program.ManagerHandlers.GetAction(Handler, new object[] { this, ServerPacket }).Invoke();
                    }
                    catch (Exception e)
                    {
                        Program.SendConsoleText(ConsoleColor.Red, e.ToString());
                    }
                }
            }
        }
    }
}
