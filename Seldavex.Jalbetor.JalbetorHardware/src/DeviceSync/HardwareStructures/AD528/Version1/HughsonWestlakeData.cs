/*
 * Hughson-Westlake results as two inline threshold sets, phone first and insert second; swapping
 * them changes which bytes each field reads.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct HughsonWestlakeData
    {
        public AudThresholds PhoneHl;
        public AudThresholds InsertHl;
    }
}
