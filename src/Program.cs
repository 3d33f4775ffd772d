using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

using FilterAPI.Settings;
using FilterBot.LocalHandlers;
using FilterBot.LocalNetworking;
using FilterBot.LoginHandlers;
using FilterBot.LoginNetworking;
using FilterBot.ManagerHandlers;
using FilterBot.ManagerNetworking;

namespace FilterBot
{
    class Program
    {
        public static ConfigFile Auth;
        public static LocalHandlerLoader LocalHandlers;
        public static LoginHandlerLoader LoginHandlers;
        public static ManagerHandlerLoader ManagerHandlers;
        public static LocalClient LocalClient;
        public static Dictionary<string, ManagerServer> BotManagers = new Dictionary<string, ManagerServer>();
        public static SQL SQL;

        static void Main(string[] Args)
        {
            Start(Args.Length > 0 ? Args[0] : Path.Combine(AppContext.BaseDirectory, "FilterBot.conf"));
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Loads the settings, builds the handler tables and opens the central link and one login
        /// link per BotAccount (nUserNo,sID,sToken).
        /// </summary>
        public static void Start(string SettingsPath)
        {
            Auth = new ConfigFile(SettingsPath);
            LocalHandlers = new LocalHandlerLoader();
            LoginHandlers = new LoginHandlerLoader();
            ManagerHandlers = new ManagerHandlerLoader();
            SQL = new SQL(Auth.ConfigValues["SQLConnection"]);
            SendConsoleText(ConsoleColor.Green, "FilterBot started with settings {0}.", SettingsPath);

            LocalClient = new LocalClient();

            foreach (string Account in Auth.ConfigValues.Where(Setting => Setting.Key.StartsWith("BotAccount")).Select(Setting => Setting.Value))
            {
                string[] Fields = Account.Split(',');
                new LoginServer(Convert.ToInt32(Fields[0]), Fields[1], Fields[2]);
            }
        }

        public static void SendConsoleText(ConsoleColor Color, string Format, params object[] Args)
        {
            lock (Console.Out)
            {
                Console.ForegroundColor = Color;
                Console.WriteLine(Args.Length == 0 ? Format : string.Format(Format, Args));
                Console.ResetColor();
            }
        }
    }
}
