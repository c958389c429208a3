using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Jalbetor;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.FirmwareUpdate.Common;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.FirmwareUpdate.Jalbetor
{
    /// <summary>
    /// The MCU image of a Jalbetor unit, read from Intel HEX into its code regions: flash bank A, flash bank B and
    /// the SPIFI flash, at their addresses in the MCU's memory map. Each region that holds data is sent as a
    /// write-memory init (code type, offset of the data in the region, length), the data in blocks of DataOutSize,
    /// and a write-memory end. The version is the 25-byte text the firmware carries at offset 256 of bank A: build
    /// date (20 characters), a space, "M.mm", the text the unit's version reply starts with.
    /// </summary>
    class JalbetorCodeUpgrade : IJalbetorFirmwareUpgrade
    {
        private const uint VersionAddress = 0x1A000100;
        private const int VersionLength = 25;

        private static readonly Region[] Regions =
        {
            new Region(CodeType.McuFlashBankA, 0x1A000000, 0x80000),
            new Region(CodeType.McuFlashBankB, 0x1B000000, 0x80000),
            new Region(CodeType.McuSpifiFlash, 0x14000000, 0x4000000),
        };

        private readonly CommunicationHelper communicationHelper;
        private readonly List<Region> images = new List<Region>();

        public event Action<double> ProgressChanged = p => { };

        public JalbetorCodeUpgrade(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public Version FileFirmwareVersion { get; private set; }
        public Version HardwareFirmwareVersion { get; private set; }
        public string FileExtention { get { return "hex"; } }
        public string Name { get { return "MCU"; } }
        public string VersionFormat { get { return "{0}.{1:00}"; } }

        public long CalculateChangedSize()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads each region's records; gaps between them are 0xFF. An image without the version text takes the
        /// version given.
        /// </summary>
        public void Load(Stream rawData, Version version)
        {
            images.Clear();
            foreach (var region in Regions)
            {
                rawData.Position = 0;
                uint lowest, highest;
                var lines = new HexFileReader().ReadHexFile(rawData, region.Start, region.Start + region.Size, out lowest, out highest);
                if (lines.Count == 0)
                    continue;
                var data = Enumerable.Repeat((byte)0xFF, (int)(highest - lowest)).ToArray();
                foreach (var line in lines)
                    Array.Copy(line.Data, 0, data, line.Address - lowest, line.Data.Length);
                images.Add(new Region(region.Type, lowest, (uint)data.Length) { Data = data });
            }

            var bankA = images.FirstOrDefault(i => i.Type == CodeType.McuFlashBankA);
            var index = bankA == null ? -1 : (long)VersionAddress - bankA.Start;
            FileFirmwareVersion = index >= 0 && index + VersionLength <= bankA.Size
                ? GetVersion(bankA.Data.Skip((int)index).Take(VersionLength).ToArray()) ?? version
                : version;
        }

        /// <summary>
        /// Writes every region; progress runs from 0 to 1 over the bytes of all regions.
        /// </summary>
        public void Send()
        {
            var total = images.Sum(i => (long)i.Size);
            long sent = 0;
            foreach (var image in images)
            {
                var offset = image.Start - Regions.First(r => r.Type == image.Type).Start;
                communicationHelper.SendCommand(JalbetorHardware.Command.SetWriteMemoryInit, image.Type, (int)offset, (int)image.Size);
                var data = new MemoryStream(image.Data);
                while (data.Position < data.Length)
                {
                    var size = (int)Math.Min(data.Length - data.Position, communicationHelper.Communication.DataOutSize);
                    Parameters response;
                    communicationHelper.SendCommand(JalbetorHardware.Command.SendWriteMemory, out response, data, size);
                    sent += size;
                    ProgressChanged.Invoke((double)sent / total);
                }
                communicationHelper.SendCommand(JalbetorHardware.Command.SetWriteMemoryEnd);
            }
        }

        public void SetHardwareFirmwareVersion(Version version)
        {
            HardwareFirmwareVersion = version;
        }

        /// <summary>
        /// The version in a version text (the image's or the unit's reply): the build date folded in as the
        /// firmware versions do; null when the text is shorter or does not read.
        /// </summary>
        internal static Version GetVersion(byte[] text)
        {
            Version version;
            DateTime date;
            if (text.Length < VersionLength ||
                !Version.TryParse(Encoding.ASCII.GetString(text, 21, 4), out version) ||
                !DateTime.TryParse(Encoding.ASCII.GetString(text, 0, 20), DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeLocal, out date))
                return null;
            return VersionHelper.GetVersionFromFirmware(version.Major, version.Minor, date);
        }

        private class Region
        {
            public Region(CodeType type, uint start, uint size)
            {
                Type = type;
                Start = start;
                Size = size;
            }

            public CodeType Type { get; }
            public uint Start { get; }
            public uint Size { get; }
            public byte[] Data { get; set; }
        }
    }
}
