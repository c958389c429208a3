using System;
using ZALNERO.Common.FirmwareUpdate.Interfaces;

namespace ZALNERO.Common.FirmwareUpdate.Mars
{
    /// <summary>
    /// A firmware image for the AD226 and how it is sent: IsBootLoader is true when the image holds the boot
    /// loader itself (it starts at address 0), and SendBootInfo writes the length and CRC of each region.
    /// </summary>
    interface IMarsFirmwareUpgrade : IFirmwareUpgrade
    {
        event Action<double> ProgressChanged;
        void Send();
        void SetHardwareFirmwareVersion(Version version);
        bool HasData { get; }
        bool IsBootLoader { get; }
        void SendBootInfo();
    }
}
