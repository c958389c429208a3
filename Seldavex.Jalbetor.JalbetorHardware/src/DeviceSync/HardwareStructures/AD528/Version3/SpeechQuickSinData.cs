/*
 * One QuickSIN result: a signed SnLoss, a Side byte, an explicit pad, a 60-character list name and
 * six 122-byte sentences, laid out with no implicit padding under Pack=1.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using ZALNERO.Common.CommonTools.MarshalTools;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct SpeechQuickSinData
    {
        internal readonly short SnLoss;

        internal readonly byte Side;

        /// <summary>
        /// Places ListName after SnLoss and Side; removing it moves the name and the sentences to
        /// earlier offsets.
        /// </summary>
        private readonly ThreeBytesAlignment Alignment;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        internal readonly string ListName;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        internal readonly Sentence[] Sentences;
    }
}
