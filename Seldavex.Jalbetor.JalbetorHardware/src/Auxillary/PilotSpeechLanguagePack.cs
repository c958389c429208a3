/*
 * A packed Unicode record. It has 16 bytes of header fields, then four names of 24 UTF-16
 * characters (48 bytes each, at most 23 usable characters plus the terminator), then five 144-byte
 * Groups, for 928 bytes in all.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct PilotSpeechLanguagePack
    {
        public uint Header;

        public uint Length;

        public ushort Version;

        public ushort LanguageId;

        public uint Dummy;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string NameEn;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string NameDe;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string NameFr;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 24)]
        public string NameEs;

        /// <summary>
        /// Pictures per categories.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public Group[] Groups;

    }
}
