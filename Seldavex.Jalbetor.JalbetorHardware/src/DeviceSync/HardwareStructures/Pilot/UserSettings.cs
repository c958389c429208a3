/*
 * Ten-byte Pilot user block: a two-byte SpeechLanguage, four single-byte settings at offsets 2 to
 * 5, then four Unused bytes; it sits at offset 6 of PilotRootSettings.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct UserSettings
    {
        public ushort SpeechLanguage;
        public byte StartWith;
        public byte DisplayLanguage;
        public byte Backlight;
        public byte ResetIndex;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Unused;
    }
}
