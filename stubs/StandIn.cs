// Stand-in, not the real servers: plays the game's login server, world manager and zones and the
// local central service on loopback, at the ports of FilterBot's settings. It prints what it gets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;

using FilterAPI.Networking;
using FilterAPI.Settings;
using Npgsql;

namespace StandIn
{
    class Peer
    {
        public Stream Stream;
        public FiestaCrypto Crypto;
        public string sID;

        public void Send(Packet ServerPacket)
        {
            ServerPacket.ToArray(out byte[] Buffer);
            lock (this)
            {
                Stream.Write(Buffer);
            }
        }
    }

    class Program
    {
        static ConfigFile Auth;
        static NpgsqlDataSource DataSource;
        static Dictionary<string, string> TransferKeys = new Dictionary<string, string>();
        static List<Peer> Bots = new List<Peer>();
        static List<Peer> CentralLinks = new List<Peer>();

        static void Main(string[] Args)
        {
            Start(Args.Length > 0 ? Args[0] : "src/FilterBot.conf");

            for (string Line; (Line = Console.ReadLine()) != null;)
            {
                Command(Line);
            }

            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(string SettingsPath)
        {
            Auth = new ConfigFile(SettingsPath);
            DataSource = NpgsqlDataSource.Create(Auth.ConfigValues["SQLConnection"]);

            Listen("central", "Central", "CentralBindPort");
            Listen("login", "Login", "LoginConnectPort");
            Listen("manager", "Manager", "ManagerConnectPort");

            foreach (string Key in Auth.ConfigValues.Keys.Where(Key => Key.StartsWith("Zone") && Key.EndsWith("ConnectPort")))
            {
                Listen("zone " + Key[4..^11], Key[..^11], Key);
            }
        }

        /// <summary>
        /// 'close' closes the central links; 'Name text' whispers text from Name to every bot.
        /// </summary>
        public static void Command(string Line)
        {
            string[] Words = Line.Split(' ', 2);

            lock (Bots)
            {
                if (Line == "close")
                {
                    CentralLinks.ForEach(Link => Link.Stream.Close());
                }

                foreach (Peer Link in Words.Length == 2 ? Bots : new List<Peer>())
                {
                    Packet Whisper = new Packet(8, 13);
                    Whisper.WriteString(Words[0], 16);
                    Whisper.PacketWriter.Write((byte)0);
                    Whisper.PacketWriter.Write(Words[1]);
                    Link.Send(Whisper);
                }
            }
        }

        static void Print(string Format, params object[] Args)
        {
            Console.WriteLine(Format, Args);
        }

        static object Query(string Text, string sID)
        {
            using (NpgsqlCommand Command = DataSource.CreateCommand(Text))
            {
                Command.Parameters.Add(new NpgsqlParameter { Value = sID });
                return Command.ExecuteScalar();
            }
        }

        static void Listen(string Role, string Name, string PortKey)
        {
            TcpListener Listener = new TcpListener(IPAddress.Parse(Auth.ConfigValues[Name + "BindIP"]), Convert.ToInt32(Auth.ConfigValues[PortKey]));
            Listener.Start();

            new Thread(() =>
            {
                while (true)
                {
                    TcpClient Socket = Listener.AcceptTcpClient();
                    new Thread(() => Serve(Role, Socket)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Login and manager links get a random xor index; what they send is xor'ed back.
        /// </summary>
        static void Serve(string Role, TcpClient Socket)
        {
            Peer Link = new Peer { Stream = Socket.GetStream() };
            Print("{0}: link opened.", Role);

            if (Role == "central")
            {
                lock (Bots)
                {
                    CentralLinks.Add(Link);
                }

                Link.Send(new Packet(1, 2));
                Link.Send(new Packet(2, 2));
            }
            else if (!Role.StartsWith("zone"))
            {
                short Index = (short)Random.Shared.Next(Auth.ConfigValues["XorTable"].Length / 2);
                Link.Crypto = new FiestaCrypto(Auth, Index, true);

                Packet SetXor = new Packet(2, 7);
                SetXor.PacketWriter.Write(Index);
                Link.Send(SetXor);
            }

            try
            {
                for (byte[] Body; (Body = Client.ReadFrame(Link.Stream)) != null;)
                {
                    Link.Crypto?.Crypt(Body);

                    Packet Request = new Packet(Body);
                    Request.SetHeaderAndType();
                    Handle(Link, Request);
                }
            }
            catch (Exception)
            {
            }

            lock (Bots)
            {
                Bots.Remove(Link);
                CentralLinks.Remove(Link);
            }

            Socket.Dispose();
            Print("{0}: link closed.", Role);
        }

        static void Handle(Peer Link, Packet Request)
        {
            Packet Reply;

            switch ((Request.Header, Request.Type))
            {
                case (3, 1):
                    Print("login: version {0}.", Request.ReadString(20));
                    Reply = new Packet(3, 3);
                    break;
                case (3, 5):
                    string nUserNo = Request.PacketReader.ReadInt32().ToString();
                    Link.sID = Auth.ConfigValues.Where(Setting => Setting.Key.StartsWith("BotAccount")).Select(Setting => Setting.Value.Split(',')).First(Account => Account[0] == nUserNo)[1];
                    Print("login: token of {0} ({1}): {2}.", Link.sID, nUserNo, Request.ReadString(32));
                    return;
                case (3, 6):
                    Print("login: hash {0}.", Request.ReadString(32));
                    Reply = new Packet(3, 10);
                    Reply.PacketWriter.Write(new byte[] { 1, 0 });
                    break;
                case (3, 11):
                    Print("login: {0} selects world {1}.", Link.sID, Request.PacketReader.ReadByte());
                    string Key = RandomNumberGenerator.GetHexString(64);
                    lock (TransferKeys)
                    {
                        TransferKeys[Link.sID] = Key;
                    }

                    Reply = new Packet(3, 12);
                    Reply.PacketWriter.Write((byte)1);
                    Reply.WriteString("127.0.0.1", 16);
                    Reply.PacketWriter.Write(Convert.ToUInt16(Auth.ConfigValues["ManagerConnectPort"]));
                    Reply.WriteString(Key, 64);
                    break;
                case (3, 15):
                    Link.sID = Request.ReadString(16);

                    lock (TransferKeys)
                    {
                        if (TransferKeys.GetValueOrDefault(Link.sID) != Request.ReadString(64))
                        {
                            Print("manager: wrong transfer key for {0}.", Link.sID);
                            return;
                        }
                    }

                    Print("manager: transfer key of {0} accepted.", Link.sID);
                    lock (Bots)
                    {
                        Bots.Add(Link);
                    }

                    Reply = new Packet(3, 20);
                    Reply.PacketWriter.Write((ushort)Random.Shared.Next(65536));
                    Reply.PacketWriter.Write(Convert.ToByte(Query("SELECT COUNT(*) FROM tCharacter WHERE sID = $1", Link.sID)));
                    break;
                case (3, 21):
                    Request.PacketReader.ReadByte();
                    string Name = Request.ReadString(16);
                    Thread.Sleep(500);
                    Query("INSERT INTO tCharacter (sID) VALUES ($1)", Name);
                    Print("manager: create character {0}.", Name);
                    return;
                case (4, 1):
                    string[] Zones = Auth.ConfigValues.Keys.Where(Zone => Zone.StartsWith("Zone") && Zone.EndsWith("BindPort")).ToArray();
                    string Announced = Zones[Random.Shared.Next(Zones.Length)];
                    Print("manager: {0} selects character; zone port of {1} sent.", Link.sID, Announced);

                    Reply = new Packet(4, 3);
                    Reply.WriteString("127.0.0.1", 16);
                    Reply.PacketWriter.Write(Convert.ToUInt16(Auth.ConfigValues[Announced]));
                    Link.Send(Reply);
                    Reply = new Packet(2, 4);
                    break;
                case (4, >= 20 and <= 25):
                    string[] Requests = { "quick bar", "quick bar state", "client settings", "shortcuts", "game settings", "unk00" };
                    Print("manager: get {0} from {1}.", Requests[Request.Type - 20], Link.sID);
                    return;
                case (2, 5):
                    Print("manager: pong from {0}.", Link.sID);
                    return;
                case (14, 2):
                    Print("manager: {0} invites {1} to its party.", Link.sID, Request.ReadString(16));
                    return;
                case (8, 12):
                    Print("manager: {0} whispers to {1}: {2}", Link.sID, Request.ReadString(16), Request.PacketReader.ReadString());
                    return;
                default:
                    return;
            }

            Link.Send(Reply);
        }
    }
}
