/*
 * Copies bytes between streams through a 256-byte buffer, either until the input returns no more
 * data or until a given count has been copied; both forms flush the output at the end.
 */
using System.IO;

namespace ZALNERO.Common.FirmwareUpdate.Common
{
    internal static class StreamTools
    {
        public static void Copy(Stream input, Stream output)
        {
            var buffer = new byte[256];
            while (true)
            {
                int copiedBytes = input.Read(buffer, 0, 256);
                if (copiedBytes <= 0)
                {
                    break;
                }

                output.Write(buffer, 0, copiedBytes);
            }

            output.Flush();
        }

        public static void Copy(Stream input, Stream output, int length)
        {
            byte[] buffer = new byte[256];
            while (length > 0)
            {
                int copiedBytes;
                // Reads never ask for more than what is left, so a length of 300 requests 256
                // bytes and then 44.
                if (length < 256)
                {
                    copiedBytes = input.Read(buffer, 0, length);
                }
                else
                {
                    copiedBytes = input.Read(buffer, 0, 256);
                }

                // An input that ends early stops the copy short without an error, leaving length
                // above zero.
                if (copiedBytes <= 0)
                {
                    break;
                }

                length = length - copiedBytes;
                output.Write(buffer, 0, copiedBytes);
            }

            output.Flush();
        }
    }
}
