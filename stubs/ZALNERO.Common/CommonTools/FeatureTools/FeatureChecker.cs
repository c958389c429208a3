// Stand-in for the maker's ZALNERO.Common.CommonTools.FeatureTools.FeatureChecker (library not in this
// repository): a table of the features of each product. Fill it with collection initializer entries
// { "Name", productId, values... }; a feature is supported on the products it is listed for, and its values are
// those listed. A firmware version may be passed (it is null before the device is read); the table's entries
// hold for every version.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.FeatureTools
{
    public class FeatureChecker : IEnumerable
    {
        private readonly Dictionary<(string, int), object[]> features = new Dictionary<(string, int), object[]>();

        /// <summary>Lists the feature name on the product, with its values (none for a plain flag).</summary>
        public void Add(string name, int productId, params object[] values) => features[(name, productId)] = values;

        public bool IsSupported(int productId, Version version, string name) => features.ContainsKey((name, productId));

        /// <summary>The feature's values on the product; empty when the feature is not listed for it.</summary>
        public T[] GetValues<T>(int productId, Version version, string name) =>
            features.TryGetValue((name, productId), out var values) ? values.Cast<T>().ToArray() : new T[0];

        IEnumerator IEnumerable.GetEnumerator() => features.Keys.GetEnumerator();
    }
}
