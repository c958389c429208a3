// Stand-in for more of the maker's ZALNERO.Common.CommonTools.CollectionTools (library not in this repository):
// ranges, searches, adding to collections, a value cache and a sorted list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.CollectionTools
{
    public static class EnumerableTools
    {
        /// <summary>min, min + step, ... up to max (included when it falls on a step).</summary>
        public static IEnumerable<int> RangeMinMax(int min, int max, int step = 1)
        {
            for (int value = min; value <= max; value += step)
                yield return value;
        }
    }

    public static class EnumerableExtentions
    {
        /// <summary>The index of the first item that matches, or -1.</summary>
        public static int IndexOf<T>(IEnumerable<T> items, Func<T, bool> match)
        {
            int index = 0;
            foreach (var item in items)
            {
                if (match(item))
                    return index;
                index++;
            }
            return -1;
        }
    }

    public static class CollectionExtentions
    {
        /// <summary>Adds the items to a list (e.g. the items of a WPF ItemsControl).</summary>
        public static void AddRange(this IList list, IEnumerable items)
        {
            foreach (var item in items)
                list.Add(item);
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }

        /// <summary>True when every item equals value.</summary>
        public static bool AllSameValue<T>(this IEnumerable<T> items, T value) =>
            items.All(item => EqualityComparer<T>.Default.Equals(item, value));

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items) => items == null || !items.Any();

        /// <summary>The value nearest to value (the first of two as near).</summary>
        public static int GetClosest(this int[] values, int value) =>
            values.OrderBy(item => Math.Abs((long)item - value)).First();
    }

    /// <summary>Computes each key's value once, when it is first asked for.</summary>
    public class ValueCache<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> values = new Dictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> create;

        public ValueCache(Func<TKey, TValue> create)
        {
            this.create = create;
        }

        public TValue this[TKey key]
        {
            get
            {
                if (!values.TryGetValue(key, out var value))
                    values[key] = value = create(key);
                return value;
            }
        }
    }

    /// <summary>A fixed sorted list, searched by binary search.</summary>
    public class SimpleSortedList<T> : IEnumerable<T>
    {
        private readonly T[] items;

        public SimpleSortedList(IEnumerable<T> items)
        {
            this.items = items.OrderBy(item => item).ToArray();
        }

        public T this[int index] => items[index];

        public bool Contains(T item) => Array.BinarySearch(items, item) >= 0;

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)items).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
