/*
 * Five packed floats, 20 bytes, in the declared order a1, a2, b0, b1, b2.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct BiquadFilter
    {
        public float a1, a2;

        public float b0, b1, b2;
    }
}
