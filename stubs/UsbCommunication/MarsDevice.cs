// Part of the stand-in for ZALNERO.Common.UsbCommunication: the simulated AD226 ("Mars", product id 8).
// It holds two code regions: low (code type 1) and high (code type 2). Its firmware version is the 25-byte text
// at the start of the high region (at offset 256 of the low region when there is no high region), as the
// firmware image carries it. On a reset it starts its firmware when the boot info (length and CRC-32 of each
// region) matches what it holds, and otherwise stays in its boot loader, which takes the write-memory commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public class MarsDevice : SimulatedDevice
    {
        private const ushort GetVersion = 0x800, SetWriteMemoryInit = 0x405, SetWriteMemoryEnd = 0x406,
            SetBootInfo = 0x407, Reset = 0x411, SendWriteMemory = 0x8000;
        private const ushort LowRegion = 1, HighRegion = 2;

        private readonly Dictionary<ushort, byte[]> memory = new Dictionary<ushort, byte[]>();
        private uint[] bootInfo;
        private ushort writeRegion;
        private MemoryStream written;

        /// <summary>The commands received, in order, as "Name arg arg ..." (write data as its byte count).</summary>
        public List<string> Received { get; } = new List<string>();

        public bool InBootLoader { get; private set; }

        public byte[] Region(ushort codeType) => memory.TryGetValue(codeType, out var bytes) ? bytes : new byte[0];

        protected override void Load(IDictionary<string, string> values)
        {
            memory[HighRegion] = Encoding.ASCII.GetBytes(values["Firmware"]);
            bootInfo = CurrentBootInfo();
        }

        internal override void Handle(ushort command, ref Parameters parameters, byte[] data)
        {
            switch (command)
            {
                case GetVersion:
                    var image = Region(HighRegion).Length > 0 ? Region(HighRegion) : Region(LowRegion).Skip(256).ToArray();
                    parameters.Clear();
                    parameters.Write(image.Take(25).ToArray());
                    return;
                case SetBootInfo:
                    bootInfo = new[] { parameters.ReadUInt32(), parameters.ReadUInt32(), parameters.ReadUInt32(), parameters.ReadUInt32() };
                    Received.Add("SetBootInfo " + string.Join(" ", bootInfo));
                    break;
                case Reset:
                    Received.Add("Reset");
                    InBootLoader = !bootInfo.SequenceEqual(CurrentBootInfo());
                    Restart();
                    break;
                case SetWriteMemoryInit:
                    CheckBootLoader();
                    writeRegion = parameters.ReadUInt16();
                    var offset = parameters.ReadInt32();
                    var length = parameters.ReadInt32();
                    Received.Add($"SetWriteMemoryInit {writeRegion} {offset} {length}");
                    written = new MemoryStream(new byte[length]) { Position = offset };
                    break;
                case SendWriteMemory:
                    CheckBootLoader();
                    written.Write(data, 0, data.Length);
                    Received.Add("SendWriteMemory " + data.Length);
                    break;
                case SetWriteMemoryEnd:
                    CheckBootLoader();
                    memory[writeRegion] = written.ToArray();
                    Received.Add("SetWriteMemoryEnd");
                    break;
                default:
                    throw new IOException($"The AD226 does not know command 0x{command:X4}.");
            }
            parameters.Clear();
        }

        private void CheckBootLoader()
        {
            if (!InBootLoader)
                throw new IOException("The AD226 takes firmware only in its boot loader.");
        }

        private uint[] CurrentBootInfo()
        {
            var low = Region(LowRegion);
            var high = Region(HighRegion);
            return new[] { (uint)low.Length, new Crc32().GetCrc32(new MemoryStream(low)), (uint)high.Length, new Crc32().GetCrc32(new MemoryStream(high)) };
        }
    }
}
