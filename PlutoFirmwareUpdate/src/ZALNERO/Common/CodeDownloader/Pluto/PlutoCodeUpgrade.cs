/*
 * Reads a version from an MCU firmware image and streams the image to a device in blocks. Load
 * must run before Send: it keeps the stream that Send later writes and sets the version the caller
 * compares against the device's HardwareFirmwareVersion. Send frames the transfer with an init
 * command carrying the target, offset and length, then data blocks, then an end command, all over
 * the shared communication object given to the constructor.
 */
using System;
using System.IO;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.CodeDownloader.Pluto
{
    class PlutoCodeUpgrade : IFirmwareUpgrade
    {
        private readonly IStandardCommunication comm;

        private Version hardwareFirmwareVersion, fileFirmwareVersion;
        private Stream data;

        public PlutoCodeUpgrade(IStandardCommunication comm)
        {
            this.comm = comm;
        }

        public Version FileFirmwareVersion
        {
            get { return this.fileFirmwareVersion; }
        }

        public Version HardwareFirmwareVersion
        {
            get { return this.hardwareFirmwareVersion; }
            set { this.hardwareFirmwareVersion = value; }
        }

        public void Load(Stream data, Version version)
        {
            this.data = data;

            // An explicit version wins. Without one, the two bytes at offset 1280 are compared to
            // 170 and 85; bytes 170, 85, 2, 7 give version 2.7, and any other pair gives 1.1. The
            // stream is rewound afterwards so Send starts from byte 0.
            if ((version == null) && (data != null))
            {
                data.Position = 1280;
                int major = data.ReadByte();
                int minor = data.ReadByte();
                if (major == 170 && minor == 85)
                {
                    major = data.ReadByte();
                    minor = data.ReadByte();
                }
                else
                {
                    major = 1;
                    minor = 1;
                }
                version = new Version(major, minor);
                data.Position = 0;
            }

            this.fileFirmwareVersion = version;
        }

        public string FileExtention
        {
            get { return "bin"; }
        }

        public string Name
        {
            get { return "MCU"; }
        }

        public string VersionFormat
        {
            get { return "{0}.{1:00}"; }
        }

        public void Send()
        {
            // With nothing loaded, Send returns without sending any command.
            if (data == null)
                return;
            Parameters parameters = new Parameters();
            parameters.Write((ushort)3);    // FW_MCU_AND_DSP
            parameters.Write(0);            // offset
            parameters.Write((int)data.Length);  // Length

            comm.SendCommand((ushort)PlutoHardware.Command.SetWriteMemoryInit, ref parameters);

            // Devices reporting fewer than 1024 bytes per transfer get 512-byte blocks.
            int blockSize = comm.DataOutSize;
            if (blockSize < 1024)
            {
                blockSize = 512;
            }

            data.Position = 0;
            bool done = false;

            // transferSize is recomputed from data.Position on each pass, so the loop moves on
            // only as far as the stream position does. With 1300 bytes and 512-byte blocks the
            // passes are 512, 512 and 276. With 1024 bytes the second pass is exactly 512, which
            // is not larger than the block, so it ends the loop. An empty stream still sends one
            // zero-length block.
            while (!done)
            {
                int transferSize = (int)(data.Length - data.Position);
                if (transferSize > blockSize)
                {
                    transferSize = blockSize;
                }
                else
                {
                    done = true;
                }

                parameters.Clear();
                comm.SendCommand((ushort)PlutoHardware.Command.SendWriteMemory, ref parameters, data, transferSize);
            }

            parameters.Clear();
            comm.SendCommand((ushort)PlutoHardware.Command.SetWriteMemoryEnd, ref parameters);
        }
    }
}
