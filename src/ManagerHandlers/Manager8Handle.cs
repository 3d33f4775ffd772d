using System;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;

using FilterAPI.Settings;

namespace FilterBot.ManagerHandlers
{
    class Manager8Handle
    {
        /// <summary>
        /// Handles a whisper from another player. Only the word "party" leads to an invite; any
        /// other message is ignored.
        /// </summary>
        [ManagerPacketHandler(8, 13)]
        public static void HandleFromWhisperMessage(ManagerServer ServerSocket, Packet ServerPacket)
        {
            string UserName = ServerPacket.ReadString(16);
            byte ChatType = ServerPacket.PacketReader.ReadByte();
            string Message = ServerPacket.PacketReader.ReadString();

            // ToLower makes the match ignore letter case, so "Party" also works, but surrounding
            // spaces or extra words do not.
            if (Message.ToLower() == "party")
            {
                GlobalPacket.SendPartyInvite(ServerSocket, UserName);
                GlobalPacket.SendWhisperMessageClient(ServerSocket, UserName, "I have invited you to join my party!");

                Program.SendConsoleText(ConsoleColor.Gray, "({0}) {1} has requested to join party.", ServerSocket.sID, UserName);
            }
        }
    }
}
