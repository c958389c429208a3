/*
 * One word of a word set: 11 UTF-16 characters (22 bytes), then two score bytes, 24 bytes per word
 * under Pack=1.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [SuppressMessage("ReSharper", "NotAccessedField.Local")]
    internal readonly struct SpeechWord
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 11)]
        internal readonly string Word;

        internal readonly byte MaxPhoneme;

        internal readonly byte PhonemeScore;
    }
}
