using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    /// <summary>
    /// Packed 4-byte setup record. The comment lists the language index order.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    readonly struct AudiometerSetup
    {
        /// <summary>
        /// 0..11 english, german, french, spanish, italian, portuguese, polish, czech, romanian,bulgarian, russian, dutch
        /// </summary>
        public readonly byte LanguageId;
        public readonly byte Backlight;
        public readonly byte TimeFormat;
        public readonly byte DateFormat;
    }
}
