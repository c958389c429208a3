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

        /// <summary>Exactly count items: the first count, padded with default values.</summary>
        public static IEnumerable<T> AlwaysTake<T>(this IEnumerable<T> items, int count) =>
            items.Concat(Enumerable.Repeat(default(T), count)).Take(count);

        /// <summary>The items in chunks of size (the last may be shorter).</summary>
        public static IEnumerable<IEnumerable<T>> Split<T>(this IEnumerable<T> items, int size)
        {
            var list = items.ToList();
            for (int i = 0; i < list.Count; i += size)
                yield return list.Skip(i).Take(size);
        }

        /// <summary>True when one of the strings equals value.</summary>
        public static bool AnyHasValue(this IEnumerable<string> items, string value) => items.Any(item => item == value);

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
