/*
 * Pilot client record: the same eight-byte Length, Version, Date and Time header as the AD528
 * records, then tone and speech results inline and a trailing CRC, under Pack=2.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct PilotClientData
    {
        public readonly ushort Length;

        public readonly ushort Version;

        public readonly ushort Date;

        public readonly ushort Time;

        public readonly PilotAudData AudData;

        public readonly PilotSpeechData SpeechData;

        public readonly uint CRC;
    }
}
