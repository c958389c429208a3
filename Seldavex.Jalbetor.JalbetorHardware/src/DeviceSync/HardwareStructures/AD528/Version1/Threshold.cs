using System.Linq;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// One ear's curve: a level per frequency of SessionData.Frequencies (127 = no point), the
    /// masking level of each, and a bit per frequency for masked points and for points without a
    /// response.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct Threshold
    {
        public const int PointCount = 11;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PointCount)]
        public readonly sbyte[] Levels;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = PointCount)]
        public readonly sbyte[] Masking;

        public readonly uint Masked;

        public readonly uint NoResponse;

        public bool HasData => Levels != null && Levels.Any(level => level != 127);

        public string GetStatus(int index)
        {
            return (NoResponse & (1u << index)) != 0 ? "NoResponse" : "Normal";
        }
    }
}
