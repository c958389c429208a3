/*
 * QuickSIN block: a 50-character UTF-16 list name (100 bytes) followed by ten inline result
 * records. Size=8632 makes the marshaled size at least 8632 bytes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode, Size = 8632)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechQuickSin
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        internal readonly string ListName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public readonly SpeechQuickSinData[] Data;
    }
}
