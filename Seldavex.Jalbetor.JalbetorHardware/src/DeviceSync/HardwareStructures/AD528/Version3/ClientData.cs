/*
 * Version 3 AD528 client record with the same header, block order and trailing CRC as version 1.
 * This file sits in the Version3 namespace, so SpeechData resolves to the Version3 type, which
 * adds word sets and QuickSIN data. Names not declared in Version3 fall back to Version1 through
 * the using directive.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;

using static Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1.SpeechDataInfo;


namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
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
