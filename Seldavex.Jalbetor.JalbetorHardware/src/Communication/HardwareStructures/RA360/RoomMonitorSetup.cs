/*
 * Nine-byte room monitor block of the RA360 setup: a one-byte flag, seven inline NoiseLimit bytes,
 * then another one-byte flag.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct RoomMonitorSetup
    {
        /// <summary>
        /// I1 makes each bool one byte; without it the default bool marshaling uses four bytes and
        /// shifts NoiseLimit.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool PauseTestIfOverLimits;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public readonly byte[] NoiseLimit;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool DisplayNoiseLevels;
    }
}
