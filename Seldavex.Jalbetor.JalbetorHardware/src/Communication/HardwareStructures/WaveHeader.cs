/*
 * Two 32-bit integers, packed into 8 bytes.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct WaveHeader
    {
        public int Version;
        public int NoOfLanguages;
    }
}
