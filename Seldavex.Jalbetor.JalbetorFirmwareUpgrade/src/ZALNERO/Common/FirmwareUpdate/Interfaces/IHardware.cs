using System;
using System.Collections.Generic;

namespace ZALNERO.Common.FirmwareUpdate.Interfaces
{
    /// <summary>
    /// A connected unit. The upgrade members refer to the whole device, and McuUpgrade and
    /// DspUpgrade refer to the parts.
    /// </summary>
    public interface IHardware : IFirmwareUpgrade
    {
        /// <summary>
        /// Returns if hardware connfigurations of this type were found when searching for devices.
        /// </summary>
        bool Detected { get; }

        /// <summary>
        /// Current hardware information
        /// </summary>
        IHardwareInformation HardwareInformation { get; }

        /// <summary>
        /// Original hardware information, if it differs from current.
        /// </summary>
        IHardwareInformation OriginalHardwareInformation { get; }

        /// <summary>
        /// Return MCU hex/bin file wrapped in a IFirmwareUpgrade object.
        /// </summary>
        IFirmwareUpgrade McuUpgrade { get; }

        /// <summary>
        /// Return DSP hex/bin file(s) wrapped in IFirmwareUpgrade object(s).
        /// </summary>
        IFirmwareUpgrade[] DspUpgrade { get; }

        /// <summary>
        /// Return all hex/bin file(s) wrapped in IFirmwareUpgrade object(s).
        /// </summary>
        IEnumerable<IFirmwareUpgrade> FirmwareUpgrade { get; }

        /// <summary>
        /// Send all data to hardware.
        /// </summary>
        void Send();

        /// <summary>
        /// Event raised when progress has changed, wait a while if you need synchronous execution.
        /// Event is raised during  <see cref="FirmwareUpgrade" />, <see cref="McuUpgrade" />, or <see cref="DspUpgrade" />.
        /// Progress is a value between 0.0(0%) and 1.0(100%).
        /// </summary>
        event Action<double> ProgressChanged;
    }
}
