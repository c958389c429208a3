/*
 * Per-ear SISI tables of 11 two-byte cells each, right ear first: 22 bytes per ear and 44 in all,
 * with no padding because the cells are byte-aligned.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    internal readonly struct SisiDataSet
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public readonly SisiData[] PhoneRight;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public readonly SisiData[] PhoneLeft;
    }
}
