// Part of the stand-in for ZALNERO.Common.UsbCommunication: the simulated Pluto units (product ids 5, 0x100D,
// 0x1012, 0xB001, 0x4004). A unit holds one firmware image. Its version reply is major and minor as two UInt16
// values, then the 19-character build date; a unit whose firmware has no version words (an old unit) sends only
// the date. A written image replaces the one held, and its version is read from the image as it carries it:
// bytes 0xAA 0x55 at offset 1280, then major and minor; else 1.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public class PlutoDevice : SimulatedDevice
    {
        private const ushort GetVersionNumbers = 0x800, SetWriteMemoryInit = 0x405, SetWriteMemoryEnd = 0x406,
            SendWriteMemory = 0x8000;

        private Version version;
        private string date;
        private MemoryStream written;

        /// <summary>The last image written, or null while the unit has its starting firmware.</summary>
        public byte[] Image { get; private set; }

        protected override void Load(IDictionary<string, string> values)
        {
            version = values.TryGetValue("Version", out var text) ? Version.Parse(text) : null;
            date = values["Date"];
        }

        internal override void Handle(ushort command, ref Parameters parameters, byte[] data)
        {
            switch (command)
            {
                case GetVersionNumbers:
                    parameters.Clear();
                    if (version != null)
                    {
                        parameters.Write((ushort)version.Major);
                        parameters.Write((ushort)version.Minor);
                    }
                    parameters.Write(Encoding.ASCII.GetBytes(date.PadRight(19).Substring(0, 19)));
                    return;
                case SetWriteMemoryInit:
                    var type = parameters.ReadUInt16();
                    var offset = parameters.ReadInt32();
                    var length = parameters.ReadInt32();
                    if (type != 3)
                        throw new IOException($"The Pluto has no memory of type {type}.");
                    written = new MemoryStream(new byte[length]) { Position = offset };
                    break;
                case SendWriteMemory:
                    if (written == null)
                        throw new IOException("The Pluto got data before a write-memory init.");
                    written.Write(data, 0, data.Length);
                    break;
                case SetWriteMemoryEnd:
                    if (written == null || written.Position != written.Length)
                        throw new IOException("The Pluto got fewer bytes than the write-memory init announced.");
                    Image = written.ToArray();
                    written = null;
                    version = Image.Length >= 1284 && Image[1280] == 0xAA && Image[1281] == 0x55
                        ? new Version(Image[1282], Image[1283]) : new Version(1, 1);
                    break;
                default:
                    throw new IOException($"The Pluto does not know command 0x{command:X4}.");
            }
            parameters.Clear();
        }
    }
}
