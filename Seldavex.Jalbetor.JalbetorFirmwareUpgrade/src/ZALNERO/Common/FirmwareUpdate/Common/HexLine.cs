/*
 * Holds one HEX data record: its absolute address, a working copy of its payload, and an untouched
 * copy that Revert copies back into the working one. The constructor reads 2*size hex digits from
 * the stream, so the stream must be positioned at the record's data field.
 */
using System;
using System.IO;
using System.Linq;

namespace ZALNERO.Common.FirmwareUpdate.Common
{
    internal struct HexLine
    {
        private readonly uint address;
        private readonly byte[] data;
        private readonly byte[] originalData;

        public HexLine(int size, uint address, Stream srcData)
            : this()
        {
            // Size counts the record as Append writes it: one length byte, a four-byte address and
            // the payload, so 16 data bytes give 21.
            Size = size + 5;
            this.address = address;
            data = new byte[size];
            originalData = HexFileReader.HexStrToByteArray(srcData, 2 * size);
            Revert();
        }

        public uint Address { get { return address; } }
        public byte[] Data { get { return data; } }
        public int Size { get; }

        public void Append(BinaryWriter writer)
        {
            int size = Size - 5;

            writer.Write((byte)size);
            writer.Write(address);
            writer.Write(data);
        }

        public void Revert()
        {
            Array.Copy(originalData, data, originalData.Length);
        }

        public override string ToString()
        {
            return string.Format("{0}: {1}", address.ToString("x8"), string.Join("", data.Select(b => b.ToString("X2")).ToArray()));
        }
    }
}
