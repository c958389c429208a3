// Stand-in for the maker's ZALNERO.Common.CommonTools.ConvertTools (library not in this repository): table
// converters between two value types, and enum parsing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.ConvertTools
{
    /// <summary>Converts T1 to T2 by a table; a value not in the table gives DefaultT2.</summary>
    public class SingleConverter<T1, T2>
    {
        private readonly Dictionary<T1, T2> table = new Dictionary<T1, T2>();

        public T2 DefaultT2 { get; set; }

        public void Add(T1 value1, T2 value2) => table[value1] = value2;

        public T2 this[T1 value] => table.TryGetValue(value, out var converted) ? converted : DefaultT2;
    }

    /// <summary>Converts both ways between two enums by a table.</summary>
    public class DualConverter<T1, T2>
    {
        private readonly Dictionary<T1, T2> forward = new Dictionary<T1, T2>();
        private readonly Dictionary<T2, T1> backward = new Dictionary<T2, T1>();

        /// <summary>Pairs the values of the two enums that have the same name. Where a value has several names,
        /// converting back gives the value paired first.</summary>
        public static DualConverter<T1, T2> AutoCreateFromEnumValues()
        {
            var converter = new DualConverter<T1, T2>();
            foreach (var name in Enum.GetNames(typeof(T1)).Intersect(Enum.GetNames(typeof(T2))))
            {
                var value1 = (T1)Enum.Parse(typeof(T1), name);
                var value2 = (T2)Enum.Parse(typeof(T2), name);
                if (!converter.forward.ContainsKey(value1))
                    converter.forward[value1] = value2;
                if (!converter.backward.ContainsKey(value2))
                    converter.backward[value2] = value1;
            }
            return converter;
        }

        /// <summary>Throws KeyNotFoundException for a value without a pair.</summary>
        public T2 Convert(T1 value) => forward[value];

        public T1 Convert(T2 value) => backward[value];

        public bool TryConvert(T1 value, out T2 converted) => forward.TryGetValue(value, out converted);
    }

    public static class EnumHelper
    {
        /// <summary>The value of T named name (case-sensitive); throws ArgumentException for an unknown name.</summary>
        public static T Parse<T>(string name) => (T)Enum.Parse(typeof(T), name);
    }
}
