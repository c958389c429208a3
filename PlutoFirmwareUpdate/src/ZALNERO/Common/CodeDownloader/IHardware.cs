namespace ZALNERO.Common.CodeDownloader
{
    /// <summary>
    /// A connected unit. The upgrade members refer to the whole device; McuUpgrade and DspUpgrade
    /// to its parts.
    /// </summary>
    public interface IHardware : IFirmwareUpgrade
    {
        /// <summary>
        /// True if the unit answered when it was searched for.
        /// </summary>
        bool Detected { get; }

        /// <summary>
        /// Current hardware information.
        /// </summary>
        IHardwareInformation HardwareInformation { get; }

        /// <summary>
        /// Original hardware information, if it differs from the current one.
        /// </summary>
        IHardwareInformation OriginalHardwareInformation { get; }

        /// <summary>
        /// The MCU image.
        /// </summary>
        IFirmwareUpgrade McuUpgrade { get; }

        /// <summary>
        /// The DSP images.
        /// </summary>
        IFirmwareUpgrade[] DspUpgrade { get; }

        /// <summary>
        /// All images.
        /// </summary>
        IFirmwareUpgrade[] FirmwareUpgrade { get; }

        /// <summary>
        /// Sends the loaded data to the hardware.
        /// </summary>
        void Send();
    }
}
