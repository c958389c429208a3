/*
 * One QuickSIN sentence: 60 UTF-16 characters (120 bytes), a signed score and one private pad
 * byte, 122 bytes in all.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

using ZALNERO.Common.CommonTools.MarshalTools;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version3
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal readonly struct Sentence
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 60)]
        internal readonly string Text;

        internal readonly sbyte Score;

        /// <summary>
        /// The pad byte keeps each Sentence at 122 bytes; removing it shifts every later element of
        /// a Sentence array.
        /// </summary>
        private readonly byte Alignment;
    }
}
