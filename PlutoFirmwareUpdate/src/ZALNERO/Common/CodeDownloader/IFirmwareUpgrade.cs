using System;
using System.IO;

namespace ZALNERO.Common.CodeDownloader
{
    /// <summary>
    /// A firmware image paired with the version on the device, so they can be compared before
    /// sending.
    /// </summary>
    public interface IFirmwareUpgrade
    {
        /// <summary>
        /// Version of the firmware found in the file/stream.
        /// </summary>
        Version FileFirmwareVersion { get; }

        /// <summary>
        /// Version of the firmware found in the hardware.
        /// </summary>
        Version HardwareFirmwareVersion { get; }

        /// <summary>
        /// Loads firmware from a stream so that it can be sent. A null version is read from the
        /// data.
        /// </summary>
        void Load(Stream data, Version version);

        /// <summary>
        /// File extension, without the dot.
        /// </summary>
        string FileExtention { get; }

        /// <summary>
        /// Name of the firmware.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// String to format the version with.
        /// </summary>
        string VersionFormat { get; }
    }
}
