/*
 * Fixed binary record of one RA360 client result, read in declaration order; with Pack=1 it
 * marshals to exactly 87 bytes with no padding between fields.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct RA360ClientData
    {
        public readonly ushort Date;

        public readonly ushort Time;

        public readonly ulong Id;

        public readonly ulong ExaminerId;

        /// <summary>
        /// Marshaled as 32 inline bytes at offset 20, not as a reference to an array.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public readonly byte[] DeviceSerial;

        public readonly ushort CalibrationDate;

        public readonly ushort DailyCheckDate;

        public readonly ushort DailyCheckTime;

        /// <summary>
        /// Each ear's array is 11 signed bytes inline: right at offset 58, left at 69.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public readonly sbyte[] RightThresholds;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public readonly sbyte[] LeftThresholds;

        public readonly byte Tagged;

        public readonly short SlotIndex;

        /// <summary>
        /// Crc sits at offset 83, the last four bytes of the 87-byte record.
        /// </summary>
        public readonly uint Crc;
    }
}
