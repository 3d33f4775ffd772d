using System;

using System.Collections.Generic;

using FilterAPI.Networking;
using FilterBot.LoginNetworking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.LoginHandlers
{
    class Login3Handle
    {
        /// <summary>
        /// After the version is accepted, the token is sent and then the hash.
        /// </summary>
        [LoginPacketHandler(3, 3)]
        public static void HandleVersionOK(LoginServer ServerSocket, Packet ServerPacket)
        {
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received version ok.", ServerSocket.sID);

            GlobalPacket.SendToken(ServerSocket);
            GlobalPacket.SendHash(ServerSocket);
        }

        [LoginPacketHandler(3, 10)]
        public static void HandleWorldList(LoginServer ServerSocket, Packet ServerPacket)
        {
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received world list.", ServerSocket.sID);

            // The group number is read only to move past it. The second byte is sent back as the
            // world choice.
            byte GroupNumber = ServerPacket.PacketReader.ReadByte();
            byte World = ServerPacket.PacketReader.ReadByte();

            GlobalPacket.SendSelectWorld(ServerSocket, World);
        }

        [LoginPacketHandler(3, 12)]
        public static void HandleTransferKey(LoginServer ServerSocket, Packet ServerPacket)
        {
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received transfer key.", ServerSocket.sID);

            // The zone count and address are read to reach the key; only the key is used.
            byte ZoneCount = ServerPacket.PacketReader.ReadByte();
            string ZoneIP = ServerPacket.ReadString(16);
            ushort ZonePort = ServerPacket.PacketReader.ReadUInt16();
            string ZoneKey = ServerPacket.ReadString(64);

            ManagerServer Manager = new ManagerServer(ServerSocket.nUserNo, ServerSocket.sID, ZoneKey);
            // An existing manager under the same account ID is removed first, because Add throws
            // on a duplicate key.
            if (Program.BotManagers.ContainsKey(ServerSocket.sID)) { Program.BotManagers.Remove(ServerSocket.sID); }

            Program.BotManagers.Add(ServerSocket.sID, Manager);

            // Disposed last, because sID and nUserNo are still read above.
            ServerSocket.Dispose();
        }
    }
}
