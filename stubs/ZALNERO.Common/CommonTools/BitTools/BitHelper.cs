// Stand-in for the maker's ZALNERO.Common.CommonTools.BitTools (library not in this repository).
using System.Collections.Generic;

namespace ZALNERO.Common.CommonTools.BitTools
{
    public static class BitHelper
    {
        /// <summary>Splits value into fields of bitsEach bits, lowest field first (32 / bitsEach fields).</summary>
        public static uint[] SplitBits(uint value, int bitsEach)
        {
            var fields = new uint[32 / bitsEach];
            var mask = (1u << bitsEach) - 1;
            for (int i = 0; i < fields.Length; i++)
                fields[i] = (value >> (i * bitsEach)) & mask;
            return fields;
        }

        /// <summary>The index of the highest set bit; -1 when none is set.</summary>
        public static int GetHighestIndex(ulong value)
        {
            int index = -1;
            for (; value != 0; value >>= 1)
                index++;
            return index;
        }

        /// <summary>The indexes of the set bits, lowest first.</summary>
        public static IEnumerable<int> GetIndexes(uint value)
        {
            for (int i = 0; i < 32; i++)
                if ((value & (1u << i)) != 0)
                    yield return i;
        }

        public static bool IsBitSet(this uint value, uint mask) => (value & mask) != 0;
    }
}
