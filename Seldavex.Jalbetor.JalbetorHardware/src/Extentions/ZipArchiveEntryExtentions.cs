using System.IO;
using System.IO.Compression;
using ZALNERO.Common.CommonTools.StreamTools;

namespace Seldavex.Jalbetor.JalbetorHardware.Extentions
{
    public static class ZipArchiveEntryExtentions
    {
        public static byte[] Read(this ZipArchiveEntry entry)
        {
            return entry.Open().SafeReadAndClose();
        }

        /// <summary>
        /// Opens the entry for writing, so the archive must be in a writable mode.
        /// </summary>
        public static void Write(this ZipArchiveEntry entry, byte[] data)
        {
            entry.Open().WriteAndClose(data);
        }

        public static string GetFullName(this ZipArchiveEntry entry)
        {
            // Zip names use forward slashes; they are converted to the separator Path.Combine uses
            // (a backslash on Windows), so they compare equal to the device paths combined from it.
            return entry.FullName.Replace('/', Path.DirectorySeparatorChar);
        }
    }
}
