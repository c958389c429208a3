/*
 * Byte-backed presentation and signal type codes that fit the single-byte fields of the threshold
 * records. SignalType skips 6 and 10, and such raw bytes still convert without error.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures
{
    internal enum PresentationType : byte
    {
        Continuous = 0,
        Single = 1,
        Multi = 2
    }

    internal enum SignalType : byte
    {
        Tone = 1,
        WarbleTone = 2,
        NB = 3,
        WN = 4,
        SN = 5,
        CD = 7,
        CD2 = 8,
        MIC = 9,
        Wavefile = 11,
        Wavefile2 = 12
    }
}
