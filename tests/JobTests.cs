using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

using FilterAPI.Networking;
using FilterAPI.Settings;
using FilterBot.LoginNetworking;
using Npgsql;
using Xunit;

namespace FilterBot.Tests
{
    public class JobTests
    {
        static string Settings = Path.Combine(AppContext.BaseDirectory, "FilterBot.conf");
        static StringWriter Output = new StringWriter();
        static NpgsqlDataSource Database = NpgsqlDataSource.Create(new ConfigFile(Settings).ConfigValues["SQLConnection"]);

        static JobTests()
        {
            Console.SetOut(TextWriter.Synchronized(Output));
            Database.CreateCommand("DELETE FROM tCharacter; DELETE FROM tPermission").ExecuteNonQuery();
            StandIn.Program.Start(Settings);
            Program.Start(Settings);
        }

        static int Count(string Line)
        {
            lock (Console.Out)
            {
                return Output.ToString().Split(Line).Length - 1;
            }
        }

        static void WaitFor(string Line, int Times = 1)
        {
            for (int Try = 0; Try < 100 && Count(Line) < Times; Try++)
            {
                Thread.Sleep(100);
            }

            Assert.True(Count(Line) >= Times, Line);
        }

        [Fact]
        public void LoginSendsItsRequestsRegistersTheManagerAndCloses()
        {
            WaitFor("login: version 20261219.");
            WaitFor("login: token of FilterBot (1): BotToken.");
            WaitFor("login: hash 5A1E6C3F9B0D47E28C1F6A3B9D2E7C40.");
            WaitFor("login: FilterBot selects world 0.");
            WaitFor("login: link closed.");
            Assert.True(Program.BotManagers.ContainsKey("FilterBot"));
        }

        [Fact]
        public void ManagerSendsTheTransferKeyAndAnswersThePing()
        {
            WaitFor("transfer key of FilterBot accepted.");
            WaitFor("pong from FilterBot.");
        }

        [Fact]
        public void CharacterIsCreatedOnceAndMadeAdmin()
        {
            WaitFor("FilterBot selects character");
            new LoginServer(1, "FilterBot", "BotToken");
            WaitFor("FilterBot selects character", 2);

            Assert.Equal(1, Count("create character FilterBot"));
            Assert.Equal(true, Database.CreateCommand("SELECT COUNT(*) = 1 AND bool_and(nAdminLevel = 100 AND bKick AND bBan AND bMute) FROM tPermission LEFT JOIN tCharacter USING (nCharNo)").ExecuteScalar());
        }

        [Fact]
        public void ZoneEntrySendsSettingsRequestsAndJoinsTheAnnouncedWorld()
        {
            foreach (string Request in new[] { "quick bar", "quick bar state", "client settings", "shortcuts", "game settings", "unk00" })
            {
                WaitFor("get " + Request + " from FilterBot.");
            }

            string Announced;
            lock (Console.Out)
            {
                Announced = Regex.Match(Output.ToString(), "Zone(\\w+)BindPort").Groups[1].Value;
            }

            WaitFor("zone " + Announced + ": link opened.");
        }

        [Fact]
        public void PartyWhisperAloneGetsInviteAndReply()
        {
            WaitFor("transfer key of FilterBot accepted.");
            StandIn.Program.Command("Hello hello");
            StandIn.Program.Command("Party PARTY");

            WaitFor("FilterBot invites Party to its party.");
            WaitFor("FilterBot whispers to Party: I have invited you to join my party!");
            Assert.Equal(0, Count("Hello"));
        }

        [Fact]
        public void CentralLinkComesBackAfterItIsClosed()
        {
            WaitFor("central: link opened.");
            StandIn.Program.Command("close");
            WaitFor("central: link opened.", 2);
        }

        [Fact]
        public void ShortWorldListIsLoggedAndTheLoginGoesOn()
        {
            WaitFor("login: link closed.");
            object Before = Program.BotManagers["FilterBot"];

            new LoginServer(1, "FilterBot", "BotToken").Received(new byte[] { 10, 12 });
            WaitFor("EndOfStreamException");

            for (int Try = 0; Try < 100 && Program.BotManagers["FilterBot"] == Before; Try++)
            {
                Thread.Sleep(100);
            }

            Assert.NotSame(Before, Program.BotManagers["FilterBot"]);
        }

        [Fact]
        public void UnknownOrShortPacketIsIgnored()
        {
            Program.LocalClient.Received(new byte[] { 1 });
            Program.LocalClient.Received(new byte[] { 0, 124 });
        }

        [Fact]
        public void LongBodyIsFramedAndCutBack()
        {
            Packet Long = new Packet(3, 1);
            Long.PacketWriter.Write(new byte[300]);
            Long.ToArray(out byte[] Frame);

            Packet Read = new Packet(Client.ReadFrame(new MemoryStream(Frame)));
            Assert.True(Read.SetHeaderAndType());
            Assert.Equal((0, 46, 1, 3, 1, 300), (Frame[0], Frame[1], Frame[2], Read.Header, Read.Type, Read.PacketReader.ReadBytes(400).Length));
        }

        [Fact]
        public void XorGoesOnAcrossPacketsAndWraps()
        {
            ConfigFile Auth = new ConfigFile(Settings);
            byte[] Table = Convert.FromHexString(Auth.ConfigValues["XorTable"]);
            FiestaCrypto Crypto = new FiestaCrypto(Auth, (short)(Table.Length - 1), true);

            new Packet(0, 0).ToArray(Crypto, out byte[] First);
            new Packet(0, 0).ToArray(Crypto, out byte[] Second);
            Assert.Equal(new byte[] { 2, Table[^1], Table[0], 2, Table[1], Table[2] }, First.Concat(Second));
        }
    }
}
