/*
 * Three reset choices, numbered 0 to 2.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    public enum ResetIndex
    {
        American = 0,
        International = 1,
        German = 2
    }
}
