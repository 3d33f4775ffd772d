using System.Reflection;

using FilterAPI.Handlers;

namespace FilterBot.ManagerHandlers
{
    /// <summary>
    /// Builds a header-to-type-to-method table from every method tagged ManagerPacketHandler.
    /// </summary>
    class ManagerHandlerLoader : HandlerLoader
    {
        public ManagerHandlerLoader()
        {
            foreach (Combine<ManagerPacketHandler, MethodInfo> Combine in FilterAssembly.FindHandlers<ManagerPacketHandler>())
            {
                ManagerPacketHandler PacketAttribute = Combine.PacketAttribute;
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
    /// Marks a static method as the handler for one manager packet header and type.
    /// </summary>
    class ManagerPacketHandler : PacketHandlerAttribute
    {
        public ManagerPacketHandler(byte Header, byte Type) : base(Header, Type)
        {
        }
    }
}
