/*
 * Packed into 3 bytes: a one-byte flag, a copy count, and another one-byte flag.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct PrintStoreSetup
    {
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool AutoPrintAfterTest;
        public readonly byte NumberOfCopies;
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool AutoStoreAfterTest;
    }
}
