using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    /// <summary>
    /// Five single-byte fields, five bytes with no padding.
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
    }
}
