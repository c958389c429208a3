/*
 * Lays out one ABLB test as stored in a record: the transducer, then Threshold.PointCount
 * AblbPoints. HasData is true when any point holds a stored pair. A default value, whose Data is
 * null, has none.
 */
using System.Linq;
using System.Runtime.InteropServices;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// One ABLB test: a point per frequency of SessionData.Frequencies.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct AblbThreshold
    {
        public readonly HardwareTransducerType Transducer;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Threshold.PointCount)]
        public readonly AblbPoint[] Data;

        public bool HasData => Data != null && Data.Any(point => point.HasData);
    }
}
