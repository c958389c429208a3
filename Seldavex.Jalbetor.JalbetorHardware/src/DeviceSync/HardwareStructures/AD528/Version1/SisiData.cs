/*
 * Two-byte SISI cell: the Presentations count, then the Responses count, one byte each (0 to 255).
 */
namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    internal readonly struct SisiData
    {
        public readonly byte Presentations;
        public readonly byte Responses;
    }
}
