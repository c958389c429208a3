/*
 * Packed into 68 bytes: 8 bytes of numbers, then a 30-character UTF-16 name that holds at most 29
 * characters plus a terminator.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct RA360VoicePromptPackHeader
    {
        public uint Header;

        public ushort Version;

        public ushort LanguageId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string NameEn;
    }
}
