/*
 * Version 1 speech results for one transducer, split by ear: the right ear block first, with the
 * left ear block right after it under Pack=1.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechDataDual
    {
        public readonly SpeechDataSingle RightEar;

        public readonly SpeechDataSingle LeftEar;
    }
}
