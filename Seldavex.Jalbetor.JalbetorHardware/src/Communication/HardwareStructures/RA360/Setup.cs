/*
 * Whole RA360 setup image: a header and version word, six sub-blocks in fixed order, then a CRC.
 * The sub-blocks are embedded inline, so each block's size sets the offsets of every later field.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    /// <summary>
    /// Pack=2 caps alignment at two bytes, so a field needing more than one-byte alignment that
    /// follows an odd-sized block gets one padding byte before it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct Setup
    {
        public readonly uint Header;

        public readonly uint Version;

        public readonly TestSetup testSetup;

        public readonly VoicePromptSetup voicePromptSetup;
        public readonly AudiometerSetup audiometerSetup;
        public readonly DailyCheckSetup dailyCheckSetup;
        public readonly RoomMonitorSetup roomMonitorSetup;
        public readonly PrintStoreSetup printStoreSetup;
        public readonly int CRC;
    }
}
