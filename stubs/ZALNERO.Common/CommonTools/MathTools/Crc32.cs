// Stand-in for the maker's ZALNERO.Common.CommonTools.MathTools.Crc32 (library not in this repository):
// the common CRC-32 (polynomial 0xEDB88320, as in zip and Ethernet).
using System.IO;

namespace ZALNERO.Common.CommonTools.MathTools
{
    public class Crc32
    {
        private static readonly uint[] Table = CreateTable();

        /// <summary>CRC-32 of the stream from its position to its end.</summary>
        public uint GetCrc32(Stream stream)
        {
            uint crc = 0xFFFFFFFF;
            int value;
            while ((value = stream.ReadByte()) >= 0)
                crc = Table[(crc ^ (uint)value) & 0xFF] ^ (crc >> 8);
            return ~crc;
        }

        private static uint[] CreateTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var c = i;
                for (int k = 0; k < 8; k++)
                    c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }
    }
}
