using System;
using System.Net;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.LoginNetworking
{
    /// <summary>
    /// The login link for one account. It is created per login and disposed once the transfer key
    /// arrives.
    /// </summary>
    class LoginServer : Client, IDisposable
    {
        public int nUserNo;
        public string sID;
        public string sToken;

        /// <summary>
        /// Stays null until the login server sends its xor. Packets sent before that pass a null
        /// crypto to ToArray.
        /// </summary>
        public FiestaCrypto Crypto = null;

        public LoginServer(int UserNo, string AccountID, string Token) : base(

            IPAddress.Parse( Program.Auth.ConfigValues["LoginBindIP"] ),
            Convert.ToInt32( Program.Auth.ConfigValues["LoginConnectPort"]),
            false
            )
        {
            this.nUserNo = UserNo;
            this.sID = AccountID;
            this.sToken = Token;
        }

        public override void Connected()
        {
            
        }

        public void SendPacket(Packet ClientPacket)
        {
            byte[] Buffer;

            // Packets are built with whatever Crypto is current at send time.
            ClientPacket.ToArray(Crypto, out Buffer);
            this.Send(Buffer);
        }

        public override void Received(byte[] Buffer)
        {
            using (Packet ServerPacket = new Packet(Buffer))
            {
                // A buffer whose header and type cannot be read is dropped.
                if (!ServerPacket.SetHeaderAndType()) 
                {
                    return;
                }

                // Packets with no registered handler are ignored without logging.
                if (Program.LoginHandlers.HasHandler(ServerPacket.Header, ServerPacket.Type))
                {
                    try
                    {
                        System.Reflection.MethodInfo Handler = Program.LoginHandlers.GetHandler(ServerPacket.Header, ServerPacket.Type);

                        Program.LoginHandlers.GetAction(Handler, new object[] { this, ServerPacket }).Invoke();
                    }
                    catch (Exception e)
                    {
                        // A failing handler is only logged, and the connection stays open.
                        Program.SendConsoleText(ConsoleColor.Red, e.ToString());
                    }
                }
            }
        }

        public override void Disconnected()
        {
            
        }
    }
}
