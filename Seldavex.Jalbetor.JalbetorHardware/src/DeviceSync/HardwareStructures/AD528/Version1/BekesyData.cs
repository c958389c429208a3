/*
 * AD528 Bekesy results: four inline threshold sets, phone then insert, each stored for continuous
 * and then pulsed presentation; field order is the byte order.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct BekesyData
    {
        public AudThresholds PhoneHlContinuous;
        public AudThresholds PhoneHlPulse;
        public AudThresholds InsertHlContinuous;
        public AudThresholds InsertHlPulse;
    }
}
