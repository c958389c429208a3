// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the firmware upgrade and the ids for DFU mode. The
// unit takes an image region by region (write-memory init: code type, offset in the region, length; the data
// blocks; write-memory end) and keeps it; from the restart on it runs it, so its version reply tells the version
// text that the image carries at offset 256 of flash bank A (code type 0x10). An upgrade cut off by a restart
// leaves nothing. The vendor and product id for DFU mode are kept once set; a unit that holds them refuses to set
// them again and answers with them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort SetWriteMemoryInit = 1036, SetWriteMemoryEnd = 1037, SetDfuVidAndPid = 1038, SendWriteMemory = 0x8000;
        private const ushort FlashBankA = 0x10;
        private const int VersionOffset = 256, VersionLength = 25;

        private readonly Dictionary<ushort, byte[]> firmware = new Dictionary<ushort, byte[]>();
        private ushort writeRegion;
        private MemoryStream written;

        /// <summary>The firmware the unit holds in a region (by code type), from the region's start; null when the
        /// region was never written.</summary>
        public byte[] Firmware(ushort codeType) => firmware.TryGetValue(codeType, out var bytes) ? bytes : null;

        /// <summary>The vendor id (high 16 bits) and product id for DFU mode; 0 while not set.</summary>
        public int DfuVidAndPid { get; private set; }

        [Start]
        private void StartFirmware()
        {
            written = null;
            var bankA = Firmware(FlashBankA);
            if (bankA == null || bankA.Length < VersionOffset + VersionLength)
                return;
            var text = Encoding.ASCII.GetString(bankA, VersionOffset, VersionLength);
            FirmwareDate = text.Substring(0, 20);
            FirmwareVersion = text.Substring(21, 4);
        }

        /// <summary>Bytes of the region before the offset are erased flash (0xFF).</summary>
        [Command(SetWriteMemoryInit)]
        private void OnSetWriteMemoryInit(ref Parameters parameters, byte[] data)
        {
            writeRegion = parameters.ReadUInt16();
            var offset = parameters.ReadInt32();
            var length = parameters.ReadInt32();
            parameters.Clear();
            written = new MemoryStream(Enumerable.Repeat((byte)0xFF, offset + length).ToArray()) { Position = offset };
        }

        [Command(SendWriteMemory)]
        private void OnSendWriteMemory(ref Parameters parameters, byte[] data)
        {
            if (written == null)
                throw new IOException($"The {Product} has no write started.");
            written.Write(data, 0, data.Length);
            parameters.Clear();
        }

        [Command(SetWriteMemoryEnd)]
        private void OnSetWriteMemoryEnd(ref Parameters parameters, byte[] data)
        {
            if (written == null)
                throw new IOException($"The {Product} has no write started.");
            firmware[writeRegion] = written.ToArray();
            written = null;
            parameters.Clear();
        }

        /// <summary>The answer: 0 when set, 1 when the unit held the ids already; then the ids it holds.</summary>
        [Command(SetDfuVidAndPid)]
        private void OnSetDfuVidAndPid(ref Parameters parameters, byte[] data)
        {
            var vidAndPid = parameters.ReadInt32();
            var alreadySet = DfuVidAndPid != 0;
            if (!alreadySet)
                DfuVidAndPid = vidAndPid;
            parameters.Clear();
            parameters.Write(alreadySet ? (byte)1 : (byte)0);
            parameters.Write(DfuVidAndPid);
        }
    }
}
