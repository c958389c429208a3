using System.Linq;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    /// <summary>
    /// The filters of one plug (WriteFilterCoef): the linearisation filter (gain and biquad
    /// sections), then the equivalent free field filter. Packed floats, 208 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FilterStructure
    {
        public const int BiQuadCount = 5;

        public float linearGain;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BiQuadCount)]
        public BiquadFilter[] linearBiQuads;

        public float equGain;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = BiQuadCount)]
        public BiquadFilter[] equBiQuads;

        /// <summary>
        /// Filters that pass the signal unchanged: gains 1, sections with b0 = 1.
        /// </summary>
        public static FilterStructure Create()
        {
            return new FilterStructure
            {
                linearGain = 1,
                linearBiQuads = Enumerable.Repeat(new BiquadFilter { b0 = 1 }, BiQuadCount).ToArray(),
                equGain = 1,
                equBiQuads = Enumerable.Repeat(new BiquadFilter { b0 = 1 }, BiQuadCount).ToArray()
            };
        }
    }
}
