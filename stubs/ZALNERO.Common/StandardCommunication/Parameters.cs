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

        /// <summary>Writes the value at the size of its type (an enum at the size of its underlying type).</summary>
        public void Write<T>(T value) => Add(value);

        /// <summary>Converts the value to T (a double is rounded), then writes it at the size of T.</summary>
        public void Write<T>(object value) => Add(ConvertTo(typeof(T), value));

        /// <summary>Writes each value as a 16-bit integer.</summary>
        public void WriteInt16Values(params object[] values)
        {
            foreach (var value in values)
                Write(ToInt16(value));
        }

        public byte ReadByte() => buffer[Take(1)];
        public bool ReadBoolean() => ReadByte() != 0;
        public short ReadInt16() => BitConverter.ToInt16(buffer, Take(2));
        public ushort ReadUInt16() => BitConverter.ToUInt16(buffer, Take(2));
        public int ReadInt32() => BitConverter.ToInt32(buffer, Take(4));
        public uint ReadUInt32() => BitConverter.ToUInt32(buffer, Take(4));
        public ulong ReadUInt64() => BitConverter.ToUInt64(buffer, Take(8));
        public float ReadSingle() => BitConverter.ToSingle(buffer, Take(4));

        /// <summary>Reads a value of T's size (an enum at the size of its underlying type).</summary>
        public T Read<T>()
        {
            var type = typeof(T).IsEnum ? Enum.GetUnderlyingType(typeof(T)) : typeof(T);
            object value;
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: value = ReadBoolean(); break;
                case TypeCode.Byte: value = ReadByte(); break;
                case TypeCode.Int16: value = ReadInt16(); break;
                case TypeCode.UInt16: value = ReadUInt16(); break;
                case TypeCode.Int32: value = ReadInt32(); break;
                case TypeCode.UInt32: value = ReadUInt32(); break;
                case TypeCode.UInt64: value = ReadUInt64(); break;
                case TypeCode.Single: value = ReadSingle(); break;
                default: throw new NotSupportedException("Cannot read a " + typeof(T));
            }
            return typeof(T).IsEnum ? (T)Enum.ToObject(typeof(T), value) : (T)value;
        }

        public void Skip(int count) => Take(count);

        /// <summary>Writes one command argument at its own size: enums at their underlying type's, bool as a byte,
        /// arrays element by element.</summary>
        internal void Add(object value)
        {
            switch (value)
            {
                case Enum e: Add(Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()))); break;
                case bool b: Write(b ? (byte)1 : (byte)0); break;
                case byte b: Write(b); break;
                case sbyte b: Write((byte)b); break;
                case short s: Write(s); break;
                case ushort u: Write(u); break;
                case int i: Write(i); break;
                case uint u: Write(u); break;
                case long l: Write(BitConverter.GetBytes(l)); break;
                case ulong u: Write(BitConverter.GetBytes(u)); break;
                case float f: Write(BitConverter.GetBytes(f)); break;
                case byte[] bytes: Write(bytes); break;
                case short[] shorts: foreach (var s in shorts) Write(s); break;
                default: throw new ArgumentException("Cannot send a parameter of type " + value?.GetType());
            }
        }

        internal static short ToInt16(object value)
        {
            switch (value)
            {
                case bool b: return b ? (short)1 : (short)0;
                case double d: return (short)Math.Round(d);
                case float f: return (short)Math.Round(f);
                default: return unchecked((short)Convert.ToInt64(value));
            }
        }

        private static object ConvertTo(Type type, object value)
        {
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
            return Convert.ChangeType(value, type);
        }

        private int Take(int count)
        {
            if (position + count > length)
                throw new InvalidOperationException("Read past the end of the parameters.");
            position += count;
            return position - count;
        }
    }
}
