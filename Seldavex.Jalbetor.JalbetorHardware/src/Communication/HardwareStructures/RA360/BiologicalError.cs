/*
 * 16-bit result of a biological check, where 0 means no error.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    enum BiologicalError : ushort
    {
        None = 0,
        OutOfRange = 1,
        Reversed = 2,
        NotMounted = 3
    }
}
