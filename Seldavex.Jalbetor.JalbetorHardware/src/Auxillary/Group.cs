/*
 * Twelve Word entries laid out back to back. The array must hold exactly 12 elements to marshal.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// Picture structure
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Group
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
        public Word[] Words;
    }
}
