using System;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.ManagerHandlers
{
    class Manager2Handle
    {
        /// <summary>
        /// A keepalive that is answered with a pong at once.
        /// </summary>
        [ManagerPacketHandler(2, 4)]
        public static void HandlePing(ManagerServer ServerSocket, Packet ServerPacket)
        {
            GlobalPacket.SendPong(ServerSocket);
        }

        /// <summary>
        /// The transfer key is sent only after the crypto is built from the server's xor, so it
        /// uses that crypto.
        /// </summary>
        [ManagerPacketHandler(2, 7)]
        public static void HandleSetXor(ManagerServer ServerSocket, Packet ServerPacket)
        {
            ServerSocket.Crypto = new FiestaCrypto(Program.Auth, ServerPacket.PacketReader.ReadInt16(), true); 
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received xor {1}.", ServerSocket.sID, ServerSocket.Crypto.Xor);

            GlobalPacket.SendTransferKey(ServerSocket);
        }
    }
}
