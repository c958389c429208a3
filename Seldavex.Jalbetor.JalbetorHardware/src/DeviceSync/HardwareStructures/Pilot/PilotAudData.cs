/*
 * Pilot tone results as two inline threshold sets, AC first and FF second, using the AD528 version
 * 1 threshold type under Pack=2.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct PilotAudData
    {
        public readonly AudThresholds AC;
        public readonly AudThresholds FF;
    }
}
