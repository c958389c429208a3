using System;

namespace ZALNERO.Common.CodeDownloader
{
    /// <summary>
    /// Identity data reported by the hardware. SupportedChanges says which fields can be written.
    /// </summary>
    public interface IHardwareInformation
    {
        HardwareInformationTypes SupportedChanges { get; }

        string Manufacturer { get; set; }

        string Product { get; set; }

        long Serial { get; set; }

        ushort PID { get; set; }

        Version HardwareVersion { get; set; }
    }

    /// <summary>
    /// Information types provided by the hardware.
    /// </summary>
    [Flags]
    public enum HardwareInformationTypes
    {
        None = 0,
        Manufacturer = 0x01,
        Product = 0x02,
        Serial = 0x04,
        PID = 0x08,
        HardwareVersion = 0x10,
    }
}
