using System;
using System.Linq;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;
using FilterBot.ZoneNetworking;

using FilterAPI.Settings;

namespace FilterBot.ManagerHandlers
{
    class Manager4Handle
    {
        /// <summary>
        /// The zone address arrives after character selection. The settings requests are sent
        /// first, and only then is the zone link created.
        /// </summary>
        [ManagerPacketHandler(4, 3)]
        public static void HandleZoneIP(ManagerServer ServerSocket, Packet ServerPacket)
        {
            Program.SendConsoleText(ConsoleColor.Gray, "({0}) received zone ip.", ServerSocket.sID);

            // A fixed 16-byte IP field comes before the port.
            string ZoneIP = ServerPacket.ReadString(16);
            ushort ZonePort = ServerPacket.PacketReader.ReadUInt16();

            GlobalPacket.SendGetQuickBar(ServerSocket);
            GlobalPacket.SendGetQuickBarState(ServerSocket);
            GlobalPacket.SendGetClientSettings(ServerSocket);
            GlobalPacket.SendGetShortcuts(ServerSocket);
            GlobalPacket.SendGetGameSettings(ServerSocket);
            GlobalPacket.SendGetUnk00(ServerSocket);

            // The world name comes from the config key whose BindPort value equals the received
            // port, with "Zone" and "BindPort" removed. For example, "Zone3BindPort" gives "3".
            string WorldName = Program.Auth.ConfigValues.Where(Setting => Setting.Key.Contains("BindPort")).Where(Setting => Convert.ToUInt16(Setting.Value) == ZonePort).FirstOrDefault().Key.Replace("Zone", "").Replace("BindPort", "");

            ServerSocket.Zone = new ZoneServer(WorldName, ServerSocket);
        }
    }
}
