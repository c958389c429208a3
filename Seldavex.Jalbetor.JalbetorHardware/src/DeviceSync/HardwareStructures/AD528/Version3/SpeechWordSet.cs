/*
 * One word set: a WordCount byte, a pad byte, two 50-character strings of 100 bytes each and 50
 * inline 24-byte word slots, 1402 bytes per set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 2, CharSet = CharSet.Unicode)]
    [SuppressMessage("ReSharper", "NotAccessedField.Local")]
    internal readonly struct SpeechWordSet
    {
        internal readonly byte WordCount;

        /// <summary>
        /// The pad byte places Cd at offset 2.
        /// </summary>
        private readonly byte Alignment;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        internal readonly string Cd;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        internal readonly string Track;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 50)]
        internal readonly SpeechWord[] Words;
    }
}
