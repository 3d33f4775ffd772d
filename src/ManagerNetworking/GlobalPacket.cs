using FilterAPI.Networking;
using FilterBot.LoginNetworking;

namespace FilterBot.ManagerNetworking
{
    /// <summary>
    /// Every request the bot sends. Each opcode sits in the header of the reply it leads to.
    /// </summary>
    static class GlobalPacket
    {
        public static void SendVersion(LoginServer ServerSocket)
        {
            Packet ClientPacket = new Packet(3, 1);
            ClientPacket.WriteString(Program.Auth.ConfigValues["ClientVersion"], 20);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendToken(LoginServer ServerSocket)
        {
            Packet ClientPacket = new Packet(3, 5);
            ClientPacket.PacketWriter.Write(ServerSocket.nUserNo);
            ClientPacket.WriteString(ServerSocket.sToken, 32);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendHash(LoginServer ServerSocket)
        {
            Packet ClientPacket = new Packet(3, 6);
            ClientPacket.WriteString(Program.Auth.ConfigValues["ClientHash"], 32);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendSelectWorld(LoginServer ServerSocket, byte World)
        {
            Packet ClientPacket = new Packet(3, 11);
            ClientPacket.PacketWriter.Write(World);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendPong(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(2, 5));

        public static void SendTransferKey(ManagerServer ServerSocket)
        {
            Packet ClientPacket = new Packet(3, 15);
            ClientPacket.WriteString(ServerSocket.sID, 16);
            ClientPacket.WriteString(ServerSocket.ZoneKey, 64);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendCreateCharacter(ManagerServer ServerSocket)
        {
            Packet ClientPacket = new Packet(3, 21);
            ClientPacket.PacketWriter.Write((byte)0);
            ClientPacket.WriteString(ServerSocket.sID, 16);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendSelectCharacter(ManagerServer ServerSocket)
        {
            Packet ClientPacket = new Packet(4, 1);
            ClientPacket.PacketWriter.Write((byte)0);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendGetQuickBar(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 20));
        public static void SendGetQuickBarState(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 21));
        public static void SendGetClientSettings(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 22));
        public static void SendGetShortcuts(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 23));
        public static void SendGetGameSettings(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 24));
        public static void SendGetUnk00(ManagerServer ServerSocket) => ServerSocket.SendPacket(new Packet(4, 25));

        public static void SendPartyInvite(ManagerServer ServerSocket, string UserName)
        {
            Packet ClientPacket = new Packet(14, 2);
            ClientPacket.WriteString(UserName, 16);
            ServerSocket.SendPacket(ClientPacket);
        }

        public static void SendWhisperMessageClient(ManagerServer ServerSocket, string UserName, string Message)
        {
            Packet ClientPacket = new Packet(8, 12);
            ClientPacket.WriteString(UserName, 16);
            ClientPacket.PacketWriter.Write(Message);
            ServerSocket.SendPacket(ClientPacket);
        }
    }
}
