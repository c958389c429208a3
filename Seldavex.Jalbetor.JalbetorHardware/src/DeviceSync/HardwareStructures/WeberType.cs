/*
 * Byte-backed Weber result codes; value 4 has no name.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures
{
    public enum WeberType : byte
    {
        HeardRight = 0,
        HeardLeft = 1,
        HeardCenter = 2,
        NoReaction = 3,
        NotHeard = 5
    }
}
