/*
 * Version 3 curve: ten five-byte points, then a two-byte count, 52 bytes under Pack=1, unlike the
 * Pack=4 version 1 layout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechPoints
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public readonly SpeechPoint[] Points;

        public readonly ushort StoredPoints;
    }
}
