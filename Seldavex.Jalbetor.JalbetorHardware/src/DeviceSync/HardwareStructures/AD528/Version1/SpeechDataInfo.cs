/*
 * Two signal types and two transducer types, each held in a two-entry array marshaled inline. With
 * no StructLayout given, C# applies the default sequential layout and packing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using static Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.HardwareTransducerType;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    // ReSharper disable once InconsistentNaming
    internal struct SpeechDataInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public readonly SignalType[] SignalType;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public readonly Communication.HardwareStructures.HardwareTransducerType[] Transducer;
    }
}
