/*
 * Lays out a Weber test as a signal type followed by its points.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct WeberThreshold
    {
        public readonly SignalType SignalType;
        public readonly WeberPoints Data;
    }
}
