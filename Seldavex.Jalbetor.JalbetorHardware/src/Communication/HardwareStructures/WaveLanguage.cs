/*
 * Packed into 36 bytes: two shorts and eight ints. FileOffsets must hold exactly 8 elements.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct WaveLanguage
    {
        public short LanguageID;
        public short NumberOfFiles;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public int[] FileOffsets;
    }
}
