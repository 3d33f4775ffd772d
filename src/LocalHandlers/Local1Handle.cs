using FilterAPI.Networking;
using FilterBot.LocalNetworking;

using FilterAPI.Settings;

namespace FilterBot.LocalHandlers
{
    class Local1Handle
    {
        /// <summary>
        /// A pong needs no reply. This empty handler only marks the packet as known.
        /// </summary>
        [LocalPacketHandler(1, 2)]
        public static void HandlePong(LocalClient ClientSocket, Packet ClientPacket)
        {

        }
    }
}
