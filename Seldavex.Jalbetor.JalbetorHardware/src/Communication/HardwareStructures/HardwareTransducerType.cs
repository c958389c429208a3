namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    /// <summary>
    /// Ids are written as offsets from 1 to keep the device numbering, so for example DD45 = 11.
    /// </summary>
    enum HardwareTransducerType : byte
    {
        Undefined = 0,
        None = Undefined,
        TDH39 = 1,
        HDA280 = 1 + 2,
        B71 = 1 + 3,
        EAR3A = 1 + 5,
        EAR5A = 1 + 6,
        CIR22 = 1 + 7,
        Holmco8103 = 1 + 9,
        DD45 = 1 + 10,
        IP30 = 1 + 12,
        B81 = 1 + 13,
        DD65 = 1 + 14,
        DD450 = 1 + 15,
        HDA300 = 1 + 16,
        DD65v2 = 1 + 17,
        /// <summary>
        /// FreeFieldLine is 254.
        /// </summary>
        FreeFieldLine = 253 + 1
    }
}
