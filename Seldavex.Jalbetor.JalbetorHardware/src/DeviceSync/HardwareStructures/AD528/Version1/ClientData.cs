/*
 * Complete version 1 AD528 client record: Length, Version, Date and Time (eight bytes), then tone,
 * Weber, Hughson-Westlake, Bekesy, SISI, ABLB and speech blocks inline in that order, and a
 * trailing CRC. Pack=4 lets the marshaler pad before members with four-byte alignment.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 4)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct ClientData
    {
        public readonly ushort Length;

        public readonly ushort Version;

        public readonly ushort Date;

        public readonly ushort Time;

        public readonly ToneData Tone;

        public readonly WeberData Weber;

        public readonly HughsonWestlakeData HughsonWestlake;

        public readonly BekesyData Bekesy;

        public readonly SisiDataSet Sisi;

        public readonly AblbData Ablb;

        public readonly SpeechData Speech;

        public readonly uint CRC;
    }
}
