using System;
using System.IO;

namespace ZALNERO.Common.FirmwareUpdate.Interfaces
{
    /// <summary>
    /// A firmware image paired with the version on the device, which allows comparison before
    /// sending.
    /// </summary>
    public interface IFirmwareUpgrade
    {
        /// <summary>
        /// Version of firmware found in file/stream.
        /// </summary>
        Version FileFirmwareVersion { get; }

        /// <summary>
        /// Version of firmware found in hardware.
        /// </summary>
        Version HardwareFirmwareVersion { get; }

        /// <summary>
        /// Calculate data that will be sent to the hardware by counting the difference between the file/stream data and
        /// hardware firmware.
        /// </summary>
        long CalculateChangedSize();

        /// <summary>
        /// Load firmware from a stream so that it can be sent to the hardware. <paramref name="version" /> is an
        /// optional version hint, used when versions are not included in the stream data.
        /// </summary>
        /// <param name="rawData">Stream containing the firmware data.</param>
        /// <param name="version">Optional version hint, used when the version is not part of the stream. Can by null.</param>
        void Load(Stream rawData, Version version);

        /// <summary>
        /// File extension. .hex/.bin. Only meaningful when loading a file.
        /// </summary>
        string FileExtention { get; }

        /// <summary>
        /// Name of the firmware.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// String to format version with.
        /// </summary>
        string VersionFormat { get; }
    }
}
