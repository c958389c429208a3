/*
 * A header followed by seven track entries. The Tracks array must hold exactly 7 elements to
 * marshal.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// V1.1 optimized language tracks
    /// </summary>
    public struct RA360VoicePromptPack
    {
        public RA360VoicePromptPackHeader Header;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public RA360VoicePromptPackTrack[] Tracks;
    }
}
