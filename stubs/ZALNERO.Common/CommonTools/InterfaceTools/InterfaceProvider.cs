// Stand-in for the maker's ZALNERO.Common.CommonTools.InterfaceTools.InterfaceProvider (library not in this
// repository): a register of the objects a device offers, looked up by type. A later registration of a type
// replaces the earlier one.
using System;
using System.Collections.Concurrent;

namespace ZALNERO.Common.CommonTools.InterfaceTools
{
    public class InterfaceProvider
    {
        private readonly ConcurrentDictionary<Type, object> objects = new ConcurrentDictionary<Type, object>();

        /// <summary>Registers an enum value under its enum type.</summary>
        public void RegisterEnum(Enum value) => objects[value.GetType()] = value;

        /// <summary>Registers the object under T (null as well: the type is then not offered).</summary>
        public T RegisterInterface<T>(T value)
        {
            objects[typeof(T)] = value;
            return value;
        }

        /// <summary>Registers the object under every interface its class implements.</summary>
        public void RegisterAllInterfaces(object value)
        {
            foreach (var type in value.GetType().GetInterfaces())
                objects[type] = value;
        }

        /// <summary>Registers the object under its own class.</summary>
        public void RegisterClass(object value) => objects[value.GetType()] = value;

        /// <summary>Builds the object and registers its interfaces, only when supported.</summary>
        public void RegisterIfSupported<T>(bool supported, Func<T> create)
        {
            if (supported)
                RegisterAllInterfaces(create());
        }

        /// <summary>The object registered under T, or default(T).</summary>
        public T GetInterface<T>() => objects.TryGetValue(typeof(T), out var value) && value is T typed ? typed : default(T);
    }
}
