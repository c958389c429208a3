/*
 * Six-byte Pilot date and time block: a Date byte, a Time byte and four Unused bytes, which still
 * take up space in PilotRootSettings.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct DateTimeSettings
    {
        public byte Date;
        public byte Time;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Unused;
    }
}
