// Stand-in for the maker's ZALNERO.Common.Logic.Tools.EnumWrapper (library not in this repository): an enum value
// shown by its display name.
using System;
using System.Collections.Generic;
using System.Resources;

namespace ZALNERO.Common.Logic.Tools
{
    /// <summary>
    /// Shows an enum value by the text its type's resource manager holds under "TypeName_ValueName", or by the
    /// value's name when there is none.
    /// </summary>
    public class EnumWrapper<T> where T : struct
    {
        private static ResourceManager resourceManager;

        public EnumWrapper(T value)
        {
            Value = value;
        }

        public T Value { get; }

        public static void SetResourceManager(ResourceManager manager)
        {
            resourceManager = manager;
        }

        public static explicit operator T(EnumWrapper<T> wrapper) => wrapper.Value;

        public override string ToString()
        {
            return resourceManager?.GetString(typeof(T).Name + "_" + Value) ?? Value.ToString();
        }

        public override bool Equals(object obj) => obj is EnumWrapper<T> other && EqualityComparer<T>.Default.Equals(Value, other.Value);

        public override int GetHashCode() => Value.GetHashCode();
    }
}
