/*
 * Pilot speech result block under Pack=1: two-byte material and output fields, a transducer, a
 * spare byte, then 48 one-byte response points. The two enums below define the point bits and the
 * output codes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct PilotSpeechData
    {
        public readonly ushort SpeechMatirial;
        public readonly PilotSpeechOutput Output;
        public readonly Communication.HardwareStructures.HardwareTransducerType Transducer;
        public readonly byte unused;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 48)]
        public readonly PilotSpeechDataPoint[] AC;
    }

    /// <summary>
    /// Bit flags in one byte: 0 means no flag is set, and combinations are possible; for example,
    /// 0x03 sets HeardLeft and HeardRight.
    /// </summary>
    [Flags]
    internal enum PilotSpeechDataPoint : byte
    {
        HeardLeft = 0x01,
        HeardRight = 0x02,
        HeardBoth = 0x04,
    }

    /// <summary>
    /// Backed by ushort so it fills the two-byte Output field; a raw value other than 0, 1 or 2
    /// still converts without error.
    /// </summary>
    internal enum PilotSpeechOutput : ushort
    {
        Undefined = 0,
        AC = 1,
        FF = 2
    }
}
