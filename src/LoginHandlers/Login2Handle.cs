using System;

using FilterAPI.Networking;
using FilterBot.LoginNetworking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.LoginHandlers
{
    class Login2Handle
    {
        /// <summary>
        /// The version is sent only after the crypto is built from the server's xor.
        /// </summary>
        [LoginPacketHandler(2, 7)]
        public static void HandleSetXor(LoginServer ServerSocket, Packet ServerPacket)
        {
            ServerSocket.Crypto = new FiestaCrypto(Program.Auth, ServerPacket.PacketReader.ReadInt16(), true);
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received xor {1}.", ServerSocket.sID, ServerSocket.Crypto.Xor);

            GlobalPacket.SendVersion(ServerSocket);
        }
    }
}
