// Stand-in for the maker's ZALNERO.Common.CommonTools.General helpers (library not in this repository).
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.General
{
    public static class GeneralExtensions
    {
        /// <summary>The items sorted, as an array.</summary>
        public static T[] SortToArray<T>(this IEnumerable<T> items) => items.OrderBy(item => item).ToArray();

        /// <summary>An index byte of a device record: a negative one means none.</summary>
        public static bool TryGetValue(this sbyte index, out sbyte value)
        {
            value = index;
            return index >= 0;
        }
    }
}
