/*
 * Turns a firmware stream into two memory images and writes them to a Mars device through the
 * shared CommunicationHelper. Hex-like text is split into a low region (data1) and a high region
 * at 0x80000000 (data2), and any other input is copied whole into data1. Load must run before Send
 * or SendBootInfo. Send writes data2 and then data1, each as an init command, data chunks and an
 * end command. Progress is reported over their combined length. SendBootInfo reports each image's
 * length and CRC32, and IsBootLoader is true when the low image starts at address 0.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.CommonTools.StreamTools;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.FirmwareUpdate.Common;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.FirmwareUpdate.Mars
{
    class MarsCodeUpgrade : IMarsFirmwareUpgrade
    {
        private readonly CommunicationHelper communicationHelper;
        private MemoryStream data1;
        private MemoryStream data2;
        private volatile int timeout;
        /// <summary>
        /// Shared by both region sends, so progress runs from 0 to 1 over data2 and data1 together.
        /// </summary>
        private long progressPosition;
        private long progressLength;

        public event Action<double> ProgressChanged = p => { };

        public MarsCodeUpgrade(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        #region IFirmwareUpgrade Members

        public Version FileFirmwareVersion { get; private set; }
        public Version HardwareFirmwareVersion { get; private set; }
        public string FileExtention { get { return "hex"; } }
        public string Name { get { return "MCU"; } }
        public string VersionFormat
        {
            get { return "{0}.{1}"; }
        }

        #endregion

        public long CalculateChangedSize()
        {
            throw new NotSupportedException();
        }

        public void Load(Stream data, Version version)
        {
            // A null stream clears the image, so HasData is false and Send does nothing. The
            // caller's version is kept as the file version.
            if (data == null)
            {
                data1 = null;
                FileFirmwareVersion = version;
                return;
            }
            var length = (int)data.Length;
            // Text input is read twice: from address 0 up to 1 MiB into data1, and from 0x80000000
            // up to 2 MiB into data2. The source is rewound between the passes because the first
            // read consumes it.
            if (IsHexfile(data))
            {
                data1 = ReadHexFile(data, 0, 1024 * 1024);
                data1.Position = 0;
                data.Position = 0;
                data2 = ReadHexFile(data, 0x80000000, 2 * 1024 * 1024);
                data2.Position = 0;
                // The version is read from the start of the high image. When there is no high
                // region, it is read from 25 bytes at offset 256 of the low image instead.
                var versionText = data2.GetBuffer();
                if (versionText.Length == 0)
                {
                    data1.Position = 256;
                    versionText = data1.Read(25);
                }
                FileFirmwareVersion = GetVersion(versionText);
                return;
            }
            data1 = new MemoryStream(length);
            data.Copy(data1);
            // Such content has no high region, so none from an earlier hex file is sent with it.
            data2 = new MemoryStream();
            FileFirmwareVersion = version;
        }

        public void Send()
        {
            // Only data1 is checked, because Load sets data2 in both branches whenever data1 is
            // non-null.
            if (!HasData)
                return;
            progressPosition = 0;
            // data2 goes first. With 0x200 bytes in data2 and 0x1000 in data1, progress is about
            // 0.11 when the first data1 chunk goes out.
            progressLength = data2.Length + data1.Length;
            Send(CodeType.McuCode2, data2);
            Send(CodeType.McuCode, data1);
        }

        public bool HasData { get { return data1 != null; } }

        private void Send(CodeType codeType, Stream data)
        {
            int length = (int)data.Length;
            // An empty region sends no init or end command at all, which is the case for data2
            // after a non-hex load.
            if (length == 0)
                return;
            var offset = 0;
            // The timeout grows with size. 100000 bytes give 7000 here and 4000 for the end
            // command (length / 50 + 2000).
            timeout = length / 20 + 2000;
            communicationHelper.SendWithLongTimeout(timeout, () => communicationHelper.SendCommand(MarsHardware.Command.SetWriteMemoryInit, codeType, offset, length));
            var dataOutSize = communicationHelper.Communication.DataOutSize;
            data.Position = 0;
            var isLast = false;
            // Chunks are at most DataOutSize bytes. Length 1000 with DataOutSize 256 gives 256,
            // 256, 256 and 232, and the last chunk sets isLast. The remaining size comes from
            // data.Position, which this loop never moves, so SendCommand reading the chunk is what
            // advances it.
            while (!isLast)
            {
                var size = (int)(length - data.Position);
                if (size > dataOutSize)
                    size = dataOutSize;
                else
                    isLast = true;
                // Progress counts a chunk before it is sent.
                progressPosition += size;
                ProgressChanged.Invoke((double)progressPosition / progressLength);
                Parameters response;
                communicationHelper.SendCommand(MarsHardware.Command.SendWriteMemory, out response, data, size);
            }
            timeout = length / 50 + 2000;
            communicationHelper.SendWithLongTimeout(timeout, () => communicationHelper.SendCommand(MarsHardware.Command.SetWriteMemoryEnd));
        }

        public void SetHardwareFirmwareVersion(Version version)
        {
            HardwareFirmwareVersion = version;
        }

        /// <summary>
        /// Needs at least 25 ASCII bytes: date text in bytes 0-19, major in byte 21 and minor in
        /// bytes 23-24. It returns null if the buffer is shorter or the date does not parse. Digits
        /// that fail to parse become 0.
        /// </summary>
        internal static Version GetVersion(byte[] buffer)
        {
            if (buffer.Length < 25)
                return null;
            DateTime dateTime;
            if (!DateTime.TryParse(new string(Encoding.ASCII.GetChars(buffer, 0, 20)), NumberFormatInfo.InvariantInfo, DateTimeStyles.AssumeLocal, out dateTime))
                return null;
            int major, minor;
            int.TryParse(new string(Encoding.ASCII.GetChars(buffer, 21, 1)), out major);
            int.TryParse(new string(Encoding.ASCII.GetChars(buffer, 23, 2)), out minor);
            return VersionHelper.GetVersionFromFirmware(major, minor, dateTime);
        }

        private MemoryStream ReadHexFile(Stream data, uint offset, uint maxLength)
        {
            uint minAddress, maxAddress;
            var hexFileLines = new HexFileReader().ReadHexFile(data, offset, offset + maxLength, out minAddress, out maxAddress);
            // maxAddress 0 means no records fell in the window, so the image is empty. For the low
            // window, this returns before IsBootLoader is set, so it keeps its earlier value.
            if (maxAddress == 0)
                return new MemoryStream();
            // Only the low window decides IsBootLoader.
            if (offset == 0x0)
                IsBootLoader = minAddress == 0x0;
            // The image begins at the lowest record address, not at the window start. Records from
            // 0x1000 to 0x1105 give 0x105 bytes, which is rounded up to 0x106 so the length is
            // even.
            if (minAddress != offset)
                offset = minAddress;
            var length = (int)(maxAddress - offset);
            if ((length & 1) != 0)
                length++;
            var memoryStream = new MemoryStream(length);
            memoryStream.SetLength(length);
            var buffer = memoryStream.GetBuffer();
            // Bytes that no record covers stay 0xFF.
            for (int i = 0; i < length; i++)
            {
                buffer[i] = 0xff;
            }
            foreach (var hexLine in hexFileLines)
            {
                // Each record lands at its address minus the image start.
                var address = (int)(hexLine.Address - offset);
                Array.Copy(hexLine.Data, 0, buffer, address, hexLine.Data.Length);
            }
            memoryStream.Flush();
            return memoryStream;
        }

        internal static bool IsHexfile(Stream data)
        {
            // Only the first 100 bytes (fewer for a shorter stream) are checked, and any byte
            // above 127 means binary. An empty stream counts as hex. data is rewound so Load can
            // read from the start.
            var length = 100;
            if (length > data.Length)
                length = (int)data.Length;
            var memoryStream = new MemoryStream(length);
            data.Copy(memoryStream, length);
            data.Position = 0;
            var buffer = memoryStream.GetBuffer();
            for (int i = 0; i < length; i++)
            {
                if (buffer[i] > 127)
                    return false;
            }
            return true;
        }

        public bool IsBootLoader { get; private set; }

        private uint GetCodeLength(CodeType codeType)
        {
            switch (codeType)
            {
                case CodeType.McuCode:
                    return (uint)data1.Length;
                case CodeType.McuCode2:
                    return (uint)data2.Length;
                default:
                    throw new ArgumentOutOfRangeException("codeType", codeType, null);
            }
        }

        /// <summary>
        /// Rewinding before and after lets the CRC cover the whole image and leaves the stream at 0
        /// for later reads.
        /// </summary>
        private uint GetCodeCrc(CodeType codeType)
        {
            var stream = GetCodeStream(codeType);
            stream.Position = 0;
            var crc = new Crc32().GetCrc32(stream);
            stream.Position = 0;
            return crc;
        }

        private Stream GetCodeStream(CodeType codeType)
        {
            switch (codeType)
            {
                case CodeType.McuCode:
                    return data1;
                case CodeType.McuCode2:
                    return data2;
            }
            throw new ArgumentOutOfRangeException("codeType", codeType, null);
        }

        /// <summary>
        /// Sends the length and CRC32 of data1, then of data2, in one SetBootInfo command. An empty
        /// high image gives length 0.
        /// </summary>
        public void SendBootInfo()
        {
            var length1 = GetCodeLength(CodeType.McuCode);
            var crc1 = GetCodeCrc(CodeType.McuCode);
            var length2 = GetCodeLength(CodeType.McuCode2);
            var crc2 = GetCodeCrc(CodeType.McuCode2);
            communicationHelper.SendCommand(MarsHardware.Command.SetBootInfo, length1, crc1, length2, crc2);
        }
    }
}
