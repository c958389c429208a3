/*
 * Version 1 speech results for one ear or binaural field: info, three word recognition curves,
 * then six single points. Points follows the same order as SpeechMeasurementType, so SRT (value 5)
 * indexes the last point.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechDataSingle
    {
        public readonly SpeechDataInfo Info;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public readonly SpeechPoints[] WrCurves;

        /// <summary>
        /// WR1WR2WR3MCLUCLSRT
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public readonly SpeechPoint[] Points;
    }
}
