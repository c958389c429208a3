/*
 * Version 3 speech results for one transducer, right ear then left, packed with no padding; each
 * side uses the Version3 single block, which offers HasData.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using static Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3.SpeechDataSingle;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechDataDual
    {
        public readonly SpeechDataSingle RightEar;

        public readonly SpeechDataSingle LeftEar;
    }
}
