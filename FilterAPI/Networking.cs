using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

using FilterAPI.Settings;

namespace FilterAPI.Networking
{
    /// <summary>
    /// A TCP client that connects on its own thread and hands each received body to Received.
    /// With Retry, a failed connect is tried again every second; without, it ends in Disconnected.
    /// </summary>
    public abstract class Client : IDisposable
    {
        private TcpClient Socket = new TcpClient();
        private Stream Stream;

        public Client(IPAddress Address, int Port, bool Retry)
        {
            new Thread(() => Run(Address, Port, Retry)) { IsBackground = true }.Start();
        }

        public virtual void Connected()
        {
        }

        public virtual void Received(byte[] Buffer)
        {
        }

        public virtual void Disconnected()
        {
        }

        private void Run(IPAddress Address, int Port, bool Retry)
        {
            // Peers talk first, so the derived constructor gets time to set its fields.
            Thread.Sleep(50);

            try
            {
                while (true)
                {
                    try
                    {
                        Socket.Connect(Address, Port);
                        break;
                    }
                    catch (SocketException) when (Retry)
                    {
                        Socket.Dispose();
                        Socket = new TcpClient();
                        Thread.Sleep(1000);
                    }
                }

                Stream = Socket.GetStream();
                Connected();

                byte[] Body;
                while ((Body = ReadFrame(Stream)) != null)
                {
                    Received(Body);
                }
            }
            catch (Exception)
            {
            }

            Socket.Dispose();
            Disconnected();
        }

        /// <summary>
        /// Reads one frame and returns its body, or null at the end of the stream.
        /// </summary>
        public static byte[] ReadFrame(Stream Stream)
        {
            int Length = Stream.ReadByte();

            if (Length < 0)
            {
                return null;
            }

            if (Length == 0)
            {
                Length = Stream.ReadByte() | Stream.ReadByte() << 8;
            }

            byte[] Body = new byte[Length];
            Stream.ReadExactly(Body);
            return Body;
        }

        public void Send(byte[] Buffer)
        {
            lock (Socket)
            {
                Stream.Write(Buffer);
            }
        }

        public void Dispose()
        {
            Socket.Dispose();
        }
    }

    /// <summary>
    /// A body: the opcode (Header << 10 | Type) and its payload.
    /// </summary>
    public class Packet : IDisposable
    {
        private MemoryStream Stream;
        public BinaryReader PacketReader;
        public BinaryWriter PacketWriter;
        public byte Header;
        public byte Type;

        public Packet(byte[] Buffer)
        {
            Stream = new MemoryStream(Buffer);
            PacketReader = new BinaryReader(Stream);
        }

        public Packet(byte Header, byte Type)
        {
            Stream = new MemoryStream();
            PacketWriter = new BinaryWriter(Stream);
            PacketWriter.Write((ushort)(Header << 10 | Type));
        }

        public bool SetHeaderAndType()
        {
            if (Stream.Length < 2)
            {
                return false;
            }

            ushort OpCode = PacketReader.ReadUInt16();
            Header = (byte)(OpCode >> 10);
            Type = (byte)(OpCode & 1023);
            return true;
        }

        /// <summary>
        /// Reads a NUL-padded ASCII field of a fixed length.
        /// </summary>
        public string ReadString(int Length)
        {
            return Encoding.ASCII.GetString(PacketReader.ReadBytes(Length)).Split('\0')[0];
        }

        public void WriteString(string Value, int Length)
        {
            byte[] Field = new byte[Length];
            Encoding.ASCII.GetBytes(Value, 0, Math.Min(Value.Length, Length), Field, 0);
            PacketWriter.Write(Field);
        }

        public void ToArray(out byte[] Buffer) => ToArray(null, out Buffer);

        /// <summary>
        /// Frames the whole body, xor'ed first when a crypto is given.
        /// </summary>
        public void ToArray(FiestaCrypto Crypto, out byte[] Buffer)
        {
            byte[] Body = Stream.ToArray();

            Crypto?.Crypt(Body);

            Buffer = Body.Length > 255 ? [0, (byte)Body.Length, (byte)(Body.Length >> 8), .. Body] : [(byte)Body.Length, .. Body];
        }

        public void Dispose()
        {
            Stream.Dispose();
        }
    }

    /// <summary>
    /// Xors bodies with the XorTable of the settings, from the server's index on, going on from
    /// packet to packet and wrapping at the table's end.
    /// </summary>
    public class FiestaCrypto
    {
        public short Xor;
        private byte[] Table;
        private int Position;

        public FiestaCrypto(ConfigFile Auth, short Xor, bool IsClient)
        {
            this.Xor = Xor;
            this.Table = Convert.FromHexString(Auth.ConfigValues["XorTable"]);
            this.Position = Xor;
        }

        public void Crypt(byte[] Buffer)
        {
            for (int Index = 0; Index < Buffer.Length; Index++)
            {
                Buffer[Index] ^= Table[Position];
                Position = (Position + 1) % Table.Length;
            }
        }
    }
}
