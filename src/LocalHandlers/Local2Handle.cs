using FilterAPI.Networking;
using FilterBot.LocalNetworking;

using FilterAPI.Settings;

namespace FilterBot.LocalHandlers
{
    class Local2Handle
    {
        /// <summary>
        /// Name acceptance from the central service; nothing more is done here.
        /// </summary>
        [LocalPacketHandler(2, 2)]
        public static void HandleNameOK(LocalClient ClientSocket, Packet ClientPacket)
        {
            
        }
    }
}
