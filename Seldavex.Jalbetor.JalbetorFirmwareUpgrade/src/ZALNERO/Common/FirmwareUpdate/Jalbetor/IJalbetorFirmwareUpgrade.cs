using System;

namespace ZALNERO.Common.FirmwareUpdate.Jalbetor
{
    /// <summary>
    /// A Jalbetor firmware part whose hardware version is set from outside, because it is not read by
    /// the part itself.
    /// </summary>
    internal interface IJalbetorFirmwareUpgrade : Interfaces.IFirmwareUpgrade
    {
        void SetHardwareFirmwareVersion(Version version);

        /// <summary>
        /// Event raised when progress has changed, wait a while if you need synchronous execution.
        /// Event is raised during  <see cref="FirmwareUpgrade" />, <see cref="McuUpgrade" />, or <see cref="DspUpgrade" />.
        /// Progress is a value between 0.0(0%) and 1.0(100%).
        /// </summary>
        event Action<double> ProgressChanged;

        /// <summary>
        /// Sends the firmware upgrade.
        /// </summary>
        void Send();
    }
}
