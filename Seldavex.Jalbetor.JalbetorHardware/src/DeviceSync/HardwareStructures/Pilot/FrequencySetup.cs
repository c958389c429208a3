/*
 * Two-byte frequency setting wrapped in its own struct; it marshals exactly like a bare ushort.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct FrequencySetup
    {
        public ushort Value;
    }
}
