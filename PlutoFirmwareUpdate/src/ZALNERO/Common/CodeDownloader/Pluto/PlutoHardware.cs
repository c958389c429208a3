/*
 * Represents one Pluto device found over USB and drives its firmware upgrade. A single static
 * communication object, shared by every instance, spans several USB product IDs. The private
 * constructor connects, reads the firmware version and build date, and disconnects. Load passes
 * the image to the inner MCU upgrade object and records the file version. Send reconnects for the
 * length of the transfer. The identity members of IHardwareInformation are not backed by data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.StandardCommunication.Tools;
using ZALNERO.Common.UsbCommunication;
using System.Windows.Forms;
using System.Globalization;

namespace ZALNERO.Common.CodeDownloader.Pluto
{
    sealed class PlutoHardware : IHardware, IFirmwareUpgrade, IHardwareInformation
    {
        /// <summary>
        /// Values go out as ushort command codes.
        /// </summary>
        internal enum Command
        {
            SendWriteMemory = 0x8000,
            SetWriteMemoryInit = 0x405,
            SetWriteMemoryEnd = 0x0406,
            GetVersionNumbers = 0x800,
        }

        public enum PcConnectionType
        {
            /// <summary>
            /// Values other than None are single distinct bits.
            /// </summary>
            None = 0x00,
            Monitor = 0x01,
            PcControlled = 0x02,
            Synchronize = 0x04
        };

        /// <summary>
        /// Set once in the static constructor and shared by every instance. Connect and Disconnect
        /// on it affect all devices, so each instance brackets its own work with them.
        /// </summary>
        private static readonly IStandardCommunication Communication;

        /// <summary>
        /// The static constructor runs before any instance field initializer, so Communication is
        /// already set when this line runs.
        /// </summary>
        private readonly PlutoCodeUpgrade mcuUpgrade = new PlutoCodeUpgrade(Communication);
        private readonly Version hardwareFirmwareVersion;
        private Version fileFirmwareVersion;

        private readonly long serial;
        private readonly bool detected;

        static PlutoHardware()
        {
            try
            {
                // One communication object per listed product ID, combined into one. If building
                // any of them throws, a VoidCommunication stands in, and the rest of the class
                // runs against it unchanged.
                Communication = new MultiCommunication(
                    new UsbCommunication.UsbCommunication(5, false),
                    new UsbCommunication.UsbCommunication(0x100D, false),
                    new UsbCommunication.UsbCommunication(0x1012, false),
                    new UsbCommunication.UsbCommunication(0xB001, false),
                    new UsbCommunication.UsbCommunication(0x4004, false))
                    {
                        UnknownEvent = UnknownEvent
                    };
            }
            catch (Exception)
            {
                Trace.WriteLine("Error loading USB driver");
                Communication = new VoidCommunication();
            }
        }

        /// <summary>
        /// Lazy: each enumeration asks Communication for serial numbers again, and each new
        /// PlutoHardware connects to its device and queries it during construction.
        /// </summary>
        public static IEnumerable<PlutoHardware> FindDevices()
        {
            foreach (long serial in Communication.FindDevices())
            {
                yield return new PlutoHardware(serial);
            }
        }

        public override string ToString()
        {
            return string.Format("Pluto, {0}", serial);
        }

        private PlutoHardware(long serial)
        {
            this.serial = serial;
            try
            {
                // A failed connect leaves detected false and returns early; the finally block
                // still disconnects.
                this.detected = Communication.Connect(serial);
                if (!detected)
                {
                    return;
                }

                Parameters parameters = new Parameters();
                Communication.SendCommand((ushort)Command.GetVersionNumbers, ref parameters);

                // Return firmware version
                ushort majorVer = parameters.ReadUInt16();
                ushort minorVer = parameters.ReadUInt16();

                // If the major version is too big (configuration data didn't exist), then this is a really old unit and version is 1.1
                if (majorVer > 256)
                {
                    majorVer = 1;
                    minorVer = 1;
                    parameters.ResetPosition();
                }

                // The 19 bytes after the version fields are read as ASCII text and parsed as a
                // date with invariant culture.
                byte[] dateBuf = new byte[19];
                for (int i = 0; i < 19; ++i)
                {
                    dateBuf[i] = parameters.ReadByte();
                }
                // Automatically get build date (old hardware reprogrammed) - Max is 65535 do to this for 180+ years. Should be a safe bet (let's hope the unit wasn't built in the 1800's!)
                DateTime date;
                if (DateTime.TryParse(Encoding.ASCII.GetString(dateBuf),
                                      DateTimeFormatInfo.InvariantInfo,
                                      DateTimeStyles.AssumeLocal,
                                      out date))
                {
                    // The build date is packed into the version as days since 2000-01-01 and
                    // two-second steps within that day. For example, 2000-01-03 12:00:00 gives
                    // days 2 and 43200 seconds, so the version is major.minor.2.21600. The largest
                    // step count, 43199, fits the 65535 limit noted above.
                    TimeSpan time = date.Subtract(new DateTime(2000, 1, 1));
                    int days = (int)time.TotalDays;
                    time -= new TimeSpan(days, 0, 0, 0);
                    int seconds = (int)time.TotalSeconds;
                    this.mcuUpgrade.HardwareFirmwareVersion = new Version(majorVer, minorVer, days, seconds / 2);
                }

                // This is only reached when no exception was thrown; after an error the version
                // stays null.
                this.hardwareFirmwareVersion = new Version(majorVer, minorVer);
            }
            catch (Exception e)
            {
                // Errors are shown to the user and not rethrown, so the object is still created,
                // with Detected set from whatever Connect returned.
                MessageBox.Show("Error: " + e.Message);
            }
            finally
            {
                // Always disconnects, including on the early return, so the shared connection is
                // free for the next device.
                Communication.Disconnect();
            }
        }

        public bool Detected
        {
            get { return this.detected; }
        }

        public IHardwareInformation HardwareInformation
        {
            get { return null; }
        }

        public IHardwareInformation OriginalHardwareInformation
        {
            get { return null; }
        }

        public IFirmwareUpgrade McuUpgrade
        {
            get { return this.mcuUpgrade; }
        }

        public IFirmwareUpgrade[] DspUpgrade
        {
            get { return new IFirmwareUpgrade[0]; }
        }

        public IFirmwareUpgrade[] FirmwareUpgrade
        {
            get { return new IFirmwareUpgrade[] { this.mcuUpgrade }; }
        }

        public string FileExtention
        {
            get { return "upg"; }
        }

        public string Name
        {
            get { return "MCU"; }
        }

        public string VersionFormat
        {
            get { return "{0}.{1:00}"; }
        }

        public Version FileFirmwareVersion
        {
            get { return this.fileFirmwareVersion; }
        }

        public Version HardwareFirmwareVersion
        {
            get { return this.hardwareFirmwareVersion; }
        }

        public void Load(Stream data, Version version)
        {
            this.mcuUpgrade.Load(data, version);
            // When no version is given, the one MCU upgrade read from the image header is copied,
            // so both objects report the same file version.
            if (version == null)
            { 
                version = mcuUpgrade.FileFirmwareVersion;
            }
            this.fileFirmwareVersion = version;
        }

        public void Send()
        {
            // Connects only for the transfer and always disconnects afterwards, even if the MCU
            // send throws.
            Communication.Connect(serial);
            try
            {
                this.mcuUpgrade.Send();
            }
            finally
            {
                Communication.Disconnect();
            }
        }

        public HardwareInformationTypes SupportedChanges
        {
            get { return HardwareInformationTypes.None; }
        }

        public string Manufacturer
        {
            // Every access to these identity members, get or set, throws.
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public string Product
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public long Serial
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public ushort PID
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public Version HardwareVersion
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        private static bool UnknownEvent(ushort command, ref Parameters parameters, Stream data, int dataLength)
        {
            // Returns true for any command code with bit 0x2000 set, such as 0x2001, and false for
            // codes such as 0x0405. The other arguments are ignored.
            return (command & 0x2000) != 0;
        }
    }
}
