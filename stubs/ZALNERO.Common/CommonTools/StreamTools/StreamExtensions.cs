// Stand-in for the maker's ZALNERO.Common.CommonTools.StreamTools extensions (library not in this repository).
using System;
using System.IO;

namespace ZALNERO.Common.CommonTools.StreamTools
{
    public static class StreamExtensions
    {
        /// <summary>Copies the rest of input to output.</summary>
        public static void Copy(this Stream input, Stream output)
        {
            input.CopyTo(output);
        }

        /// <summary>Copies up to length bytes of input to output.</summary>
        public static void Copy(this Stream input, Stream output, int length)
        {
            var buffer = new byte[256];
            int read;
            while (length > 0 && (read = input.Read(buffer, 0, Math.Min(length, buffer.Length))) > 0)
            {
                output.Write(buffer, 0, read);
                length -= read;
            }
        }

        /// <summary>Reads up to count bytes; fewer at the end of the stream.</summary>
        public static byte[] Read(this Stream input, int count)
        {
            var output = new MemoryStream(count);
            input.Copy(output, count);
            return output.ToArray();
        }
    
        /// <summary>Reads the rest of the stream and closes it.</summary>
        public static byte[] SafeReadAndClose(this Stream input)
        {
            using (input)
            {
                var output = new MemoryStream();
                input.CopyTo(output);
                return output.ToArray();
            }
        }

        /// <summary>Writes the bytes and closes the stream.</summary>
        public static void WriteAndClose(this Stream output, byte[] bytes)
        {
            using (output)
                output.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Writes all the bytes.</summary>
        public static void Write(this Stream output, byte[] bytes)
        {
            output.Write(bytes, 0, bytes.Length);
        }
    }
}
