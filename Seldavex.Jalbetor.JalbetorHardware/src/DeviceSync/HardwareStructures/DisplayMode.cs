/*
 * One-byte display mode stored after the speech sections: 0 is Table, 1 is Graph.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures
{
    internal enum DisplayMode : byte
    {
        Table = 0,
        Graph = 1
    }
}
