// Stand-in for the maker's ZALNERO.Common.CommonTools.TextTools (library not in this repository).
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ZALNERO.Common.CommonTools.TextTools
{
    public static class TextHelper
    {
        /// <summary>The lines of ASCII text (CR, LF or CR LF ends a line).</summary>
        public static IEnumerable<string> ReadLines(byte[] text) =>
            new StreamReader(new MemoryStream(text), Encoding.ASCII).ReadAllLines();

        public static IEnumerable<string> ReadAllLines(this StreamReader reader)
        {
            string line;
            while ((line = reader.ReadLine()) != null)
                yield return line;
        }
    }
}
