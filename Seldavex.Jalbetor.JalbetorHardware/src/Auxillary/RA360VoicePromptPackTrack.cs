using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// A track in the language structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RA360VoicePromptPackTrack
    {
        /// <summary>
        /// The location of the track and its length in bytes.
        /// </summary>
        public uint Offset;
        public uint Length;
    }
}
