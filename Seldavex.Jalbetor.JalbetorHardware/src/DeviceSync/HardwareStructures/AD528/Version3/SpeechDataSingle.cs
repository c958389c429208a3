/*
 * Version 3 single speech block with the same fields as version 1 but under Pack=1; HasData checks
 * every curve point and every single point for a percent other than 127.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;

using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechDataSingle
    {
        public readonly SpeechDataInfo Info;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public readonly SpeechPoints[] WrCurves;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public readonly SpeechPoint[] Points;

        /// <summary>
        /// All 36 points (3 curves of 10, plus 6) at 127 give false, while one SRT point at 80
        /// gives true. StoredPoints is not consulted. On a default instance the arrays are null,
        /// and Any throws ArgumentNullException.
        /// </summary>
        public bool HasData => WrCurves.Any(curve => AnyData(curve.Points)) || AnyData(Points);

        /// <summary>
        /// A point holds a result unless its percent is 127, the device's mark for no point.
        /// </summary>
        public static bool AnyData(SpeechPoint[] points) => points.Any(point => point.Percent != 127);
    }
}
