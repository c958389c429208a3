/*
 * Five-byte RA360 voice prompt block under Pack=1: three one-byte on/off flags followed by a
 * language byte and a playback level byte.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct VoicePromptSetup
    {
        [MarshalAs(UnmanagedType.I1)]
        public readonly bool VoicePromptEnabled;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool StartOfTestMessageEnabled;

        [MarshalAs(UnmanagedType.I1)]
        public readonly bool EndOfTestMessageEnabled;

        /// <summary>
        /// The layout depends only on field order and type, so renaming this field leaves the
        /// marshaled bytes unchanged.
        /// </summary>
        public readonly byte DefaultLangage;

        public readonly byte PlaybackLevel;
    }
}
