/*
 * Ten-byte, unpadded block of RA360 test settings: a two-byte frequency field, four single-byte
 * level and retry settings, three one-byte retest flags and a final level byte.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct TestSetup
    {
        public readonly ushort TestFrequencies;
        public readonly byte Pulsed;
        /// <summary>
        /// MinLevel is signed (-128 to 127), so it can hold levels below zero; MaxLevel is unsigned
        /// (0 to 255).
        /// </summary>
        public readonly sbyte MinLevel;
        public readonly byte MaxLevel;
        public readonly byte Retries;
        /// <summary>
        /// Each I1 bool is one byte; dropping the attribute widens it to four bytes and breaks the
        /// ten-byte layout.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool RetestAdjacentFreqDiffAbove50dB;
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool RetestContraDiffAbove40dB;
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool RetestThresOver90dB;

        public readonly byte LevelAfterFrequencyChange;
    }
}
