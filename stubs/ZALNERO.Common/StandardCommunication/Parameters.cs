// Stand-in for the maker's ZALNERO.Common.StandardCommunication.Parameters (library not in this repository):
// the parameter block of one command or reply. Values are little-endian; writes append, reads move a position on.
using System;

namespace ZALNERO.Common.StandardCommunication
{
    public struct Parameters
    {
        private byte[] buffer;
        private int length;
        private int position;

        /// <summary>A copy of the bytes written.</summary>
        public byte[] Parameters8
        {
            get
            {
                var bytes = new byte[length];
                if (length > 0)
                    Array.Copy(buffer, bytes, length);
                return bytes;
            }
        }

        public void Clear()
        {
            length = 0;
            position = 0;
        }

        public void ResetPosition() => position = 0;

        public void Write(byte value) => Write(new[] { value });
        public void Write(short value) => Write(BitConverter.GetBytes(value));
        public void Write(ushort value) => Write(BitConverter.GetBytes(value));
        public void Write(int value) => Write(BitConverter.GetBytes(value));
        public void Write(uint value) => Write(BitConverter.GetBytes(value));

        public void Write(byte[] bytes)
        {
            if (buffer == null || buffer.Length < length + bytes.Length)
                Array.Resize(ref buffer, Math.Max(64, 2 * (length + bytes.Length)));
            Array.Copy(bytes, 0, buffer, length, bytes.Length);
            length += bytes.Length;
        }

        public byte ReadByte() => buffer[Take(1)];
        public ushort ReadUInt16() => BitConverter.ToUInt16(buffer, Take(2));
        public int ReadInt32() => BitConverter.ToInt32(buffer, Take(4));
        public uint ReadUInt32() => BitConverter.ToUInt32(buffer, Take(4));

        private int Take(int count)
        {
            if (position + count > length)
                throw new InvalidOperationException("Read past the end of the parameters.");
            position += count;
            return position - count;
        }
    }
}
