/*
 * Gives names to the device's one-byte transducer ids, whose numbering skips some values and ends
 * at 254.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    /// <summary>
    /// The device's transducer type ids.
    /// </summary>
    enum HardwareTransducerType : byte
    {
        Undefined = 0,
        /// <summary>
        /// None shares 0 with Undefined, so the two compare equal.
        /// </summary>
        None = Undefined,
        TDH39 = 1,
        HDA280 = 3,
        B71 = 4,
        EAR3A = 6,
        EAR5A = 7,
        CIR22 = 8,
        Holmco8103 = 10,
        DD45 = 11,
        IP30 = 13,
        B81 = 14,
        DD65 = 15,
        DD450 = 16,
        HDA300 = 17,
        DD65v2 = 18,
        FreeFieldLine = 254
    }
}
