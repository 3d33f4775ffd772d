using System.Reflection;

using FilterAPI.Handlers;

namespace FilterBot.LoginHandlers
{
    /// <summary>
    /// Builds a header-to-type-to-method table from every method tagged LoginPacketHandler.
    /// </summary>
    class LoginHandlerLoader : HandlerLoader
    {
        public LoginHandlerLoader()
        {
            foreach (Combine<LoginPacketHandler, MethodInfo> Combine in FilterAssembly.FindHandlers<LoginPacketHandler>())
            {
                LoginPacketHandler PacketAttribute = Combine.PacketAttribute;
                MethodInfo MethodInfo = Combine.MethodInfo;

                if (!Handlers.ContainsKey(PacketAttribute.Header))
                {
                    Handlers.Add(PacketAttribute.Header, new System.Collections.Generic.Dictionary<byte, MethodInfo>());
                }

                // For a duplicate header and type pair, the first method found wins and later ones
                // are silently skipped.
                if (!Handlers[PacketAttribute.Header].ContainsKey(PacketAttribute.Type))
                {
                    Handlers[PacketAttribute.Header].Add(PacketAttribute.Type, MethodInfo);
                }
            }
        }
    }

    /// <summary>
    /// Marks a static method as the handler for one login packet header and type.
    /// </summary>
    class LoginPacketHandler : PacketHandlerAttribute
    {
        public LoginPacketHandler(byte Header, byte Type) : base(Header, Type)
        {
        }
    }
}
