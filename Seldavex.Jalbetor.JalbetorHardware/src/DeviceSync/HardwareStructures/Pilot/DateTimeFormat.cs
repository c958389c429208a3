/*
 * One-byte wrapper around a date and time format value; the struct marshals to exactly that single
 * byte.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct DateTimeFormat
    {
        public byte DateTime;
    }
}
