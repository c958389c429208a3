using System.Linq;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// A Weber test: per frequency of SessionData.Frequencies the level (127 = no point) and where
    /// the patient heard it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct WeberPoints
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Threshold.PointCount)]
        public readonly sbyte[] Thresholds;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = Threshold.PointCount)]
        public readonly WeberType[] Responses;

        public bool HasData => Thresholds != null && Thresholds.Any(level => level != 127);
    }
}
