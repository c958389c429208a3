using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// One point of a speech test (version 1 has no word set index).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal readonly struct SpeechPoint
    {
        public readonly byte Percent;
        public readonly sbyte Intensity;
        public readonly sbyte IntensityCh2;
        public readonly byte Attr;
    }
}
