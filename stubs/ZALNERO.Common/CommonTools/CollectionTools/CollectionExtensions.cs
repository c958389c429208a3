// Stand-in for the maker's ZALNERO.Common.CommonTools.CollectionTools extensions (library not in this repository).
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.CollectionTools
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T, int> action)
        {
            int index = 0;
            foreach (var item in items)
                action(item, index++);
        }

        /// <summary>The same array when it is one, else a new array of the items.</summary>
        public static T[] AsArray<T>(this IEnumerable<T> items) => items as T[] ?? items.ToArray();

        public static IEnumerable<T> AllNotNull<T>(this IEnumerable<T> items) where T : class => items.Where(item => item != null);

        public static T FirstNotNull<T>(this IEnumerable<T> items) where T : class => items.FirstOrDefault(item => item != null);

        /// <summary>The only item, or default when there are none or more than one.</summary>
        public static T SingleOrDefaultIfNoneOrMultiple<T>(this IEnumerable<T> items)
        {
            var firstTwo = items.Take(2).ToList();
            return firstTwo.Count == 1 ? firstTwo[0] : default(T);
        }
    }
}
