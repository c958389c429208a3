using System.IO;
using System.IO.Compression;
using ZALNERO.Common.CommonTools.StreamTools;

namespace Seldavex.Jalbetor.JalbetorHardware.Extentions
{
    public static class ZipArchiveEntryExtentions
    {
        public static byte[] Read(this ZipArchiveEntry entry)
        {
            var stream = entry.Open();
            return stream.SafeReadAndClose();
        }

        /// <summary>
        /// Opens the entry for writing, so the archive must be in a writable mode.
        /// </summary>
        public static void Write(this ZipArchiveEntry entry, byte[] data)
        {
            var stream = entry.Open();
            stream.WriteAndClose(data);
        }

        public static string GetFullName(this ZipArchiveEntry entry)
        {
            // Zip names use forward slashes; they are converted to the separator Path.Combine uses
            // (a backslash on Windows), so they compare equal to the device paths combined from it.
            var path = entry.FullName;
            return path.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
