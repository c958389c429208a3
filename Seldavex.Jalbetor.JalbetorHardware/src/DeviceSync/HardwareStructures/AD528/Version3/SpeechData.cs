/*
 * Version 3 speech block: the version 1 speech sections and display mode, then 30 inline word sets
 * and the QuickSIN data. Pack=1 adds no implicit padding, so explicit alignment fields decide the
 * offsets.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using ZALNERO.Common.CommonTools.MarshalTools;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechData
    {
        public readonly SpeechDataDual Phone;
        public readonly SpeechDataDual Insert;
        public readonly SpeechDataDual Bone;
        public readonly SpeechDataDual FreeField;
        public readonly SpeechDataDual FreeFieldAided;
        public readonly SpeechDataSingle FreeFieldBinaural;
        public readonly SpeechDataSingle FreeFieldAidedBinaural;
        public readonly DisplayMode DisplayMode;

        /// <summary>
        /// Sits between the one-byte DisplayMode and WordSets; removing it moves WordSets and
        /// QuickSIN to earlier offsets.
        /// </summary>
        private readonly ThreeBytesAlignment Alignment1;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public readonly SpeechWordSet[] WordSets;

        public readonly SpeechQuickSin QuickSIN;
    }
}
