/*
 * Parses Intel HEX text from a stream into HexLine records. It keeps only data records that fall
 * wholly inside an address window and reports the lowest start and highest end of what it kept.
 * Parsing scans forward to each ':', so checksums, line endings and any unread payload are
 * skipped, and then reads the length, address and type fields as ASCII hex digits. HexLine reads
 * its own payload through HexStrToByteArray, so the stream position moves inside its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALNERO.Common.FirmwareUpdate.Common
{
    internal class HexFileReader
    {
        internal List<HexLine> ReadHexFile(Stream data, uint lowerAddressLimit, uint higherAddressLimit,
            out uint lowestAddress, out uint highestAddress)
        {
            var hexLines = new List<HexLine>();
            // These start values mean that if no record is kept, lowest stays UInt32.MaxValue and
            // highest stays 0.
            lowestAddress = UInt32.MaxValue;
            highestAddress = 0;
            uint extendedLinearAddressRecord = 0;
            bool eof = false;
            while (!eof)
            {
                int character = 0;
                while (character != ':' && character != -1)
                {
                    character = data.ReadByte();
                }

                // If the stream ends without an end-of-file record, the records read so far are
                // still returned.
                if (character == -1)
                    break;

                uint size = HexStrToInt(data, 2);
                if (size == UInt32.MaxValue)
                    throw new FormatException("Invalid format of CPU HEX file.");

                uint address = HexStrToInt(data, 4);

                var recordType = (byte)HexStrToInt(data, 2);
                switch (recordType)
                {
                    // Data Records 
                    case 0x0:
                        // The extended linear address supplies the upper 16 bits: a base of 0x0800
                        // and an offset of 0x1234 give 0x08001234.
                        var lineAddress = extendedLinearAddressRecord << 16;
                        lineAddress |= address;
                        // The lower limit is inclusive and the record's end may equal
                        // higherAddressLimit, so 16 bytes at 0x0FF0 with a limit of 0x1000 are
                        // kept.
                        if (lineAddress >= lowerAddressLimit &&
                            (lineAddress + size) <= higherAddressLimit)
                        {
                            // highestAddress is an end, one past the last byte: 16 bytes at 0x1000
                            // give 0x1010.
                            if (highestAddress < lineAddress + size)
                                highestAddress = lineAddress + size;

                            if (lowestAddress > lineAddress)
                                lowestAddress = lineAddress;

                            var hexLine = new HexLine((int)size, lineAddress, data);
                            hexLines.Add(hexLine);
                        }

                        break;

                    // End of File Record 
                    case 0x1:
                        eof = true;
                        break;

                    // Extended Linear Address Record 			
                    case 0x4:
                        extendedLinearAddressRecord = HexStrToInt(data, 4);
                        break;
                }
            }

            return hexLines;
        }

        /// <summary>
        /// Indexed by the uppercased character minus '0'; the seven zeros fill the gap between '9'
        /// and 'A'.
        /// </summary>
        private static readonly byte[] CharToHex = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 0, 0, 0, 0, 0, 0, 0, 10, 11, 12, 13, 14, 15 };

        /// <summary>
        /// Reads exactly length ASCII hex digits, most significant first, so "1A2B" with length 4
        /// gives 0x1A2B.
        /// </summary>
        internal static uint HexStrToInt(Stream data, int length)
        {
            var digits = new byte[length];
            data.Read(digits, 0, length);
            uint result = 0;
            for (int i = 0; i < length; i++)
                result = (result << 4) | GetValue(digits[i]);

            return result;
        }

        internal static byte[] HexStrToByteArray(Stream data, int length)
        {
            var digits = new byte[length];
            data.Read(digits, 0, length);

            // Two digits make one byte, so an even length is expected; "0AFF" gives {0x0A, 0xFF}.
            var result = new byte[length / 2];

            int j = 0;
            for (int i = 0; i < length;)
            {
                result[j++] = (byte)((GetValue(digits[i++]) << 4) | GetValue(digits[i++]));
            }

            return result;
        }

        /// <summary>
        /// Indexes from '0', so '0'-'9' map to 0-9 and 'A'-'F' (or 'a'-'f') map to 10-15.
        /// </summary>
        private static byte GetValue(byte character)
        {
            return CharToHex[(byte)(char.ToUpperInvariant((char)character) - '0')];
        }
    }
}
