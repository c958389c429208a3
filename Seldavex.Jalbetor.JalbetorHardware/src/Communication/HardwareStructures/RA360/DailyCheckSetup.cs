/*
 * Four flags, each marshaled as a single byte through I1, which makes 4 bytes instead of the 16
 * that default 4-byte BOOL marshaling would give.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct DailyCheckSetup
    {
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool RequireDailyBioTest;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool RequireListenCheck;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool PromptForDailyCheck;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool AutoPrintDailyBiologicalReport;
    }
}
