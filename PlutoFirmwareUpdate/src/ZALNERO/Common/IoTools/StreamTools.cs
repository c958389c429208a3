/*
 * Copies one stream into another in 256-byte chunks, either to the end of input or for at most a
 * given length, then flushes the output.
 */
using System.IO;

namespace ZALNERO.Common.IoTools
{
    static class StreamTools
    {
        public static void Copy(Stream input, Stream output)
        {
            byte[] buffer = new byte[256];
            while (true)
            {
                int read = input.Read(buffer, 0, 256);
                if (read <= 0)
                    break;
                output.Write(buffer, 0, read);
            }
            output.Flush();
        }

        public static void Copy(Stream input, Stream output, int length)
        {
            byte[] buffer = new byte[256];
            while (length > 0)
            {
                int read;
                // Stops at the length or at the end of input, whichever comes first. A length of
                // 600 reads 256, 256 and 88 bytes. A length of zero or less copies nothing and
                // only flushes.
                if (length < 256)
                {
                    read = input.Read(buffer, 0, length);
                }
                else
                {
                    read = input.Read(buffer, 0, 256);
                }
                if (read <= 0)
                    break;
                length -= read;
                output.Write(buffer, 0, read);
            }
            output.Flush();
        }
    }
}
