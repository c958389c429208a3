/*
 * A packed, read-only record of 60 bytes, filled by marshaling. It holds a marker, a date and
 * time, ten right and ten left levels, a result, the listen check's date, time and result, and a
 * trailing checksum.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct DailyCheck
    {
        public readonly uint Marker;
        
        public readonly ushort BioDate;
        
        public readonly ushort BioTime;
        
        /// <summary>
        /// 125 .. 8000
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public readonly short[] LevelsRight;

        /// <summary>
        /// 125 .. 8000
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public readonly short[] LevelsLeft;
        
        public readonly BiologicalError BioResult;

        public readonly ushort ListenDate;
        public readonly ushort ListenTime;
        public readonly BiologicalError ListenResult;

        /// <summary>
        /// Last field, placed after the other 56 bytes.
        /// </summary>
        public readonly uint Crc;
    }
}
