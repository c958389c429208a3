/*
 * Pilot audio settings block of 20 bytes under Pack=1: ten single-byte settings, a two-byte
 * frequency setup at offset 10, then eight Unused bytes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct AudioSettings
    {
        public byte Display;
        public byte PreInt;
        public byte GotoNextFreq;
        public byte LevelFreqChange;
        public byte SaveWith;
        public byte PulseDefault;
        public byte ReturnTo1kHz;
        public byte MinLevel;
        public byte DirectionLevel;
        /// <summary>
        /// Align fills offset 9 so Frequencies starts at the even offset 10; removing it shifts
        /// Frequencies and Unused by one byte.
        /// </summary>
        public byte Align;
        public FrequencySetup Frequencies;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Unused;
    }
}
