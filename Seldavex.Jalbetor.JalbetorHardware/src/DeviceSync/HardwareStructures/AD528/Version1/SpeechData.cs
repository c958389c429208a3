/*
 * Version 1 speech results: five dual blocks, two binaural single blocks and a one-byte display
 * mode. Size=1852 makes the marshaled size at least 1852 bytes, and any bytes after DisplayMode
 * are trailing padding.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 4, Size = 1852)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct SpeechData
    {
        public SpeechDataDual Phone;
        public SpeechDataDual Insert;
        public SpeechDataDual Bone;
        public SpeechDataDual FreeField;
        public SpeechDataDual FreeFieldAided;
        public SpeechDataSingle FreeFieldBinaural;
        public SpeechDataSingle FreeFieldAidedBinaural;
        public readonly DisplayMode DisplayMode;
    }
}
