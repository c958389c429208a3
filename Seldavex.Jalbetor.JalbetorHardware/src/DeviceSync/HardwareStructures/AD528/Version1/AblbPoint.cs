/*
 * Lays out one ABLB frequency as stored in a record: two fixed arrays of ten signed levels and a
 * count of how many are filled. MeasuredLeft and MeasuredRight give the first StoredPoints levels
 * as ints. A count of 3 gives three levels per side and ignores the other seven, and a count above
 * ten still gives only ten, since Take stops at the array's end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// The balanced level pairs (left, right) of one frequency; StoredPoints of them are measured.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct AblbPoint
    {
        public const int MaxPoints = 10;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxPoints)]
        public readonly sbyte[] Left;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = MaxPoints)]
        public readonly sbyte[] Right;

        public readonly byte StoredPoints;

        public bool HasData => StoredPoints != 0;

        public IEnumerable<int> MeasuredLeft() => Left.Take(StoredPoints).Select(level => (int)level);

        public IEnumerable<int> MeasuredRight() => Right.Take(StoredPoints).Select(level => (int)level);
    }
}
