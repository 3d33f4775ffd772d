using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace FilterAPI.Handlers
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PacketHandlerAttribute : Attribute
    {
        public byte Header;
        public byte Type;

        public PacketHandlerAttribute(byte Header, byte Type)
        {
            this.Header = Header;
            this.Type = Type;
        }
    }

    public class Combine<TAttribute, TMethod>
    {
        public TAttribute PacketAttribute;
        public TMethod MethodInfo;
    }

    public static class FilterAssembly
    {
        /// <summary>
        /// Every static method in the assembly of T that is tagged with T.
        /// </summary>
        public static IEnumerable<Combine<T, MethodInfo>> FindHandlers<T>() where T : Attribute
        {
            return from Type in typeof(T).Assembly.GetTypes()
                   from Method in Type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                   let Attribute = Method.GetCustomAttribute<T>()
                   where Attribute != null
                   select new Combine<T, MethodInfo> { PacketAttribute = Attribute, MethodInfo = Method };
        }
    }

    public class HandlerLoader
    {
        public Dictionary<byte, Dictionary<byte, MethodInfo>> Handlers = new Dictionary<byte, Dictionary<byte, MethodInfo>>();

        public bool HasHandler(byte Header, byte Type)
        {
            return Handlers.ContainsKey(Header) && Handlers[Header].ContainsKey(Type);
        }

        public MethodInfo GetHandler(byte Header, byte Type)
        {
            return Handlers[Header][Type];
        }

        public Action GetAction(MethodInfo Method, object[] Args)
        {
            return () => Method.Invoke(null, Args);
        }
    }
}
