/*
 * Sixteen-byte Pilot behaviour block under Pack=1: eight single-byte settings at offsets 0 to 7,
 * then eight Unused bytes; PilotRootSettings places it at offset 16.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct PilotSettings
    {
        public byte Binaural;
        public byte ShowPicture;
        public byte Output;
        public byte FastTest;
        public byte PauseLength;
        public byte ShowResult;
        public byte PrintSize;
        public byte ShowGroup0;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Unused;
    }
}
