/*
 * Leading four bytes shared by both AD528 ClientData layouts, Length then Version, so Version can
 * be read before a full layout is chosen.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct ClientDataHeader
    {
        public readonly ushort Length;

        public readonly ushort Version;
    }
}
