using System;
using System.Net;

using FilterAPI.Networking;
using FilterBot.ManagerNetworking;

namespace FilterBot.ZoneNetworking
{
    /// <summary>
    /// The zone link of one world; there are no zone handlers, so it dispatches nothing.
    /// </summary>
    class ZoneServer : Client
    {
        public string WorldName;
        public ManagerServer Manager;

        public ZoneServer(string WorldName, ManagerServer Manager) : base(

            IPAddress.Parse( Program.Auth.ConfigValues["Zone" + WorldName + "BindIP"] ),
            Convert.ToInt32( Program.Auth.ConfigValues["Zone" + WorldName + "ConnectPort"] ),
            false
            )
        {
            this.WorldName = WorldName;
            this.Manager = Manager;
        }
    }
}
