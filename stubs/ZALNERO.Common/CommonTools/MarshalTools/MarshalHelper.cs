// Stand-in for the maker's ZALNERO.Common.CommonTools.MarshalTools (library not in this repository): structures
// to and from their marshalled bytes.
using System;
using System.Runtime.InteropServices;

namespace ZALNERO.Common.CommonTools.MarshalTools
{
    public static class MarshalHelper
    {
        public static byte[] WriteStructure<T>(T structure) where T : struct
        {
            var bytes = new byte[Marshal.SizeOf(typeof(T))];
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                Marshal.StructureToPtr(structure, handle.AddrOfPinnedObject(), false);
            }
            finally
            {
                handle.Free();
            }
            return bytes;
        }

        /// <summary>The structure in the first bytes; throws ArgumentException when there are too few.</summary>
        public static T ReadStructure<T>(this byte[] bytes) where T : struct
        {
            if (bytes.Length < Marshal.SizeOf(typeof(T)))
                throw new ArgumentException($"{bytes.Length} bytes are too few for a {typeof(T).Name}.");
            var handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
            try
            {
                return (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));
            }
            finally
            {
                handle.Free();
            }
        }
    }

    /// <summary>Three bytes of padding, where a device structure aligns its next member.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 3)]
    public struct ThreeBytesAlignment
    {
        private readonly byte first;
    }
}
