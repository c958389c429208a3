// Stand-in for the maker's ZALNERO.Common.CommonTools.CollectionTools.SimpleDictionary (library not in this
// repository): a dictionary whose indexer gives a default value for a missing key instead of throwing.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALNERO.Common.CommonTools.CollectionTools
{
    public class SimpleDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private readonly Dictionary<TKey, TValue> items = new Dictionary<TKey, TValue>();

        public SimpleDictionary()
        {
        }

        public SimpleDictionary(IEnumerable<KeyValuePair<TKey, TValue>> pairs)
        {
            foreach (var pair in pairs)
                items[pair.Key] = pair.Value;
        }

        /// <summary>Makes the value given for a missing key (default(TValue) when not set).</summary>
        public Func<TValue> DefaultValueCreator { get; set; }

        /// <summary>Whether the value made for a missing key is kept under that key (true by default).</summary>
        public bool AddIfMissing { get; set; } = true;

        public TValue this[TKey key]
        {
            get
            {
                if (items.TryGetValue(key, out var value))
                    return value;
                value = DefaultValueCreator == null ? default(TValue) : DefaultValueCreator();
                if (AddIfMissing)
                    items[key] = value;
                return value;
            }
            set => items[key] = value;
        }

        public ICollection<TKey> Keys => items.Keys;

        public void Add(TKey key, TValue value) => items.Add(key, value);

        public void Clear() => items.Clear();

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
