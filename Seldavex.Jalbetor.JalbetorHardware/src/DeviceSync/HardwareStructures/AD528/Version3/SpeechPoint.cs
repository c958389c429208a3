using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    /// <summary>
    /// Five single-byte fields, five bytes with no padding. IntensityCh2 is 127 when the point
    /// has no masking (second channel) level; Attr holds the number of words repeated correctly
    /// in its low seven bits and marks no response with its top bit; a negative WordSetIndex
    /// means the point has no word set.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechPoint
    {
        public readonly byte Percent;

        public readonly sbyte Intensity;

        public readonly sbyte IntensityCh2;

        public readonly byte Attr;

        public readonly sbyte WordSetIndex;

        private const byte NoResponse = 0x80;

        public bool IsMasking() => IntensityCh2 != 127;

        public int GetWordsRepeatedCorrect() => Attr & ~NoResponse;

        public string GetStatus() => (Attr & NoResponse) != 0 ? "NoResponse" : "Normal";
    }
}
