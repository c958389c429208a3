// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the numbered data blocks (language packs) of the
// products that keep them. The PC writes a block in chunks of 0x40000 bytes and reads it in chunks of 0x4000 bytes,
// each by its number; a read replies a 16-bit error (0 none; 1: nothing was written to the slot).
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadLanguagePack = 0x4012, WriteLanguagePack = 0x8012, EmptySlot = 1;
        private const int ReadChunk = 0x4000, WriteChunk = 0x40000;

        private readonly Dictionary<ushort, byte[]> dataBlocks = new Dictionary<ushort, byte[]>();

        /// <summary>The slot, the chunk number (UInt16 each).</summary>
        [Command(ReadLanguagePack, MA33, Pilot, RA360)]
        private byte[] OnReadLanguagePack(ref Parameters parameters)
        {
            var slot = parameters.ReadUInt16();
            var offset = parameters.ReadUInt16() * ReadChunk;
            parameters.Clear();
            parameters.Write(dataBlocks.ContainsKey(slot) ? NoError : EmptySlot);
            return dataBlocks.TryGetValue(slot, out var block) ? block.Skip(offset).Concat(new byte[ReadChunk]).Take(ReadChunk).ToArray() : new byte[0];
        }

        /// <summary>The slot, the chunk number (UInt16 each); the chunk is the data.</summary>
        [Command(WriteLanguagePack, MA33, Pilot, RA360)]
        private void OnWriteLanguagePack(ref Parameters parameters, byte[] data)
        {
            var slot = parameters.ReadUInt16();
            var offset = parameters.ReadUInt16() * WriteChunk;
            parameters.Clear();
            dataBlocks.TryGetValue(slot, out var block);
            block = block ?? new byte[0];
            if (block.Length < offset + data.Length)
                Array.Resize(ref block, offset + data.Length);
            data.CopyTo(block, offset);
            dataBlocks[slot] = block;
        }
    }
}
