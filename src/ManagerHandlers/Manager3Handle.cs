using System;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.ManagerHandlers
{
    class Manager3Handle
    {
        /// <summary>
        /// Reads the character list, makes sure a character exists, grants it admin rights, then
        /// selects it.
        /// </summary>
        [ManagerPacketHandler(3, 20)]
        public static void HandleCharacterList(ManagerServer ServerSocket, Packet ServerPacket)
        {
            // This value comes first in the packet and is kept on the socket for later requests.
            ServerSocket.RandomID = ServerPacket.PacketReader.ReadUInt16();
            byte CharacterCount = ServerPacket.PacketReader.ReadByte();

            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received character list. Count: {1}.", ServerSocket.sID, CharacterCount);

            // With no characters, one is created before the database steps, which look up the
            // character by account ID.
            if (CharacterCount == 0)
            {
                GlobalPacket.SendCreateCharacter(ServerSocket);
                Program.SendConsoleText(ConsoleColor.Gray, "({0}) created character.", ServerSocket.sID);
            }

            // The permission row is inserted only once, so repeated logins do not add duplicates.
            if (!Program.SQL.PermissionRowExists(Program.SQL.GetnCharNoFromsID(ServerSocket.sID)))
            {
                Program.SQL.InserttPermission(Program.SQL.GetnCharNoFromsID(ServerSocket.sID));
            }

            // Admin level 100 and all permissions are reapplied on every character list, before
            // selection.
            Program.SQL.SetnAdminLevelFornCharNo(Program.SQL.GetnCharNoFromsID(ServerSocket.sID), 100);
            Program.SQL.GiveAlltPermissions(Program.SQL.GetnCharNoFromsID(ServerSocket.sID));

            GlobalPacket.SendSelectCharacter(ServerSocket);
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) selected character.", ServerSocket.sID);
        }
    }
}
