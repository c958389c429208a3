/*
 * A curve of 10 speech point slots stored inline, followed by the two-byte StoredPoints; under
 * Pack=4 the marshaler may pad after it.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechPoints
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public readonly SpeechPoint[] Points;

        public readonly ushort StoredPoints;
    }
}
