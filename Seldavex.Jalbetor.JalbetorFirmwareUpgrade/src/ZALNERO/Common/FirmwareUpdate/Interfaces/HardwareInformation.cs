namespace ZALNERO.Common.FirmwareUpdate.Interfaces
{
    /// <summary>
    /// Identity data reported by the hardware. SupportedChanges says which of these fields can be
    /// written.
    /// </summary>
    public interface IHardwareInformation
    {
        /// <summary>
        /// Return what information changes the hardware supports.
        /// </summary>
        HardwareInformationTypes SupportedChanges { get; }

        /// <summary>
        /// Manufacturer for this hardware. Max 32 characters.
        /// </summary>
        string Manufacturer { get; set; }

        /// <summary>
        /// Product name for this hardware. Max 32 characters.
        /// </summary>
        string Product { get; set; }

        /// <summary>
        /// Serial number. The hardware returns it as a 42 bit value. The layout of this value is product dependent.
        /// </summary>
        long Serial { get; set; }

        /// <summary>
        /// Product PID
        /// </summary>
        ushort Pid { get; set; }

        /// <summary>
        /// Hardware version number.
        /// </summary>
        System.Version HardwareVersion { get; set; }
    }

    /// <summary>
    /// Information types provided by the hardware.
    /// </summary>
    [System.Flags]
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
