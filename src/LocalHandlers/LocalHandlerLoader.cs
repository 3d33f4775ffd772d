using System.Reflection;

using FilterAPI.Handlers;

namespace FilterBot.LocalHandlers
{
    /// <summary>
    /// Builds a header-to-type-to-method table from every method tagged LocalPacketHandler.
    /// </summary>
    class LocalHandlerLoader : HandlerLoader
    {
        public LocalHandlerLoader()
        {
            foreach (Combine<LocalPacketHandler, MethodInfo> Combine in FilterAssembly.FindHandlers<LocalPacketHandler>())
            {
                LocalPacketHandler PacketAttribute = Combine.PacketAttribute;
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
    /// Marks a static method as the handler for one central-service packet header and type.
    /// </summary>
    class LocalPacketHandler : PacketHandlerAttribute
    {
        public LocalPacketHandler(byte Header, byte Type) : base(Header, Type)
        {
        }
    }
}
