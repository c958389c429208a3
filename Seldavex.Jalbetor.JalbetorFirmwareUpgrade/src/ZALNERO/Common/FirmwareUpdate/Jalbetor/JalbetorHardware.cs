using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.FirmwareUpdate.Jalbetor
{
    /// <summary>
    /// One Jalbetor unit on USB as the firmware upgrade sees it, keyed by serial. The constructor connects only to
    /// read the firmware version; Send connects again, writes the MCU image, restarts the unit, waits for it to
    /// come back and reads its version again.
    /// </summary>
    public class JalbetorHardware : IHardware
    {
        /// <summary>
        /// Command codes, sent as ushort. Reset and GetVersion are the units' own; the write-memory commands and
        /// the DFU ids are chosen in the sibling products' style (sets 0x04nn, data writes 0x8000) among the codes
        /// the units do not use otherwise.
        /// </summary>
        internal enum Command : ushort
        {
            SetWriteMemoryInit = 0x40C,
            SetWriteMemoryEnd = 0x40D,
            SetDfuVidAndPid = 0x40E,
            Reset = 0x411,
            GetVersion = 0x800,
            SendWriteMemory = 0x8000,
        }

        /// <summary>
        /// The vendor id the MCU's boot ROM shows in DFU mode (NXP).
        /// </summary>
        private const int DfuVendorId = 0x1FC9;

        /// <summary>
        /// The share of the progress that the writing takes; the restart takes the rest.
        /// </summary>
        private const double WriteProgress = 0.9;

        private static readonly TimeSpan RestartTimeout = TimeSpan.FromSeconds(20);
        private static readonly Dictionary<int, string> ProductNames = new Dictionary<int, string> { { 19, "AD528" } };

        private readonly CommunicationHelper communicationHelper = new CommunicationHelper();
        private readonly JalbetorCodeUpgrade mcuUpgrade;
        private readonly int productId;
        private readonly long serial;

        public JalbetorHardware(long serial, int pid)
        {
            this.serial = serial;
            productId = pid;
            communicationHelper.Communication = new UsbCommunication.UsbCommunication(pid, false);
            mcuUpgrade = new JalbetorCodeUpgrade(communicationHelper);
            mcuUpgrade.ProgressChanged += p => ProgressChanged.Invoke(WriteProgress * p);
            Detected = communicationHelper.Communication.Connect(serial);
            if (!Detected)
                return;
            try
            {
                ReadVersion();
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }
        }

        /// <summary>
        /// The units of the product present now, each asked for its firmware version; with onlyDetected, those
        /// that answered.
        /// </summary>
        public static IEnumerable<JalbetorHardware> FindDevices(int pid, bool onlyDetected)
        {
            return new UsbCommunication.UsbCommunication(pid, false).FindDevices()
                .Select(serial => new JalbetorHardware(serial, pid)).Where(h => h.Detected || !onlyDetected).ToList();
        }

        /// <summary>
        /// The DFU mode vendor id (high 16 bits) and product id (low 16 bits) for the product: the unit keeps its
        /// own product id under the boot ROM's vendor id.
        /// </summary>
        public static int GetDfuPid(int pid)
        {
            return DfuVendorId << 16 | pid;
        }

        public string ProductName
        {
            get
            {
                string name;
                return ProductNames.TryGetValue(productId, out name) ? name : "Product " + productId;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", ProductName, serial);
        }

        public event Action<double> ProgressChanged = p => { };

        public bool Detected { get; private set; }
        public IHardwareInformation HardwareInformation { get { return null; } }
        public IHardwareInformation OriginalHardwareInformation { get { return null; } }
        public IFirmwareUpgrade McuUpgrade { get { return mcuUpgrade; } }
        public IFirmwareUpgrade[] DspUpgrade { get { return new IFirmwareUpgrade[0]; } }
        public IEnumerable<IFirmwareUpgrade> FirmwareUpgrade { get { return new IFirmwareUpgrade[] { mcuUpgrade }; } }

        public Version FileFirmwareVersion { get { return mcuUpgrade.FileFirmwareVersion; } }
        public Version HardwareFirmwareVersion { get { return mcuUpgrade.HardwareFirmwareVersion; } }
        public string FileExtention { get { return mcuUpgrade.FileExtention; } }
        public string Name { get { return ProductName; } }
        public string VersionFormat { get { return mcuUpgrade.VersionFormat; } }

        public long CalculateChangedSize()
        {
            return mcuUpgrade.CalculateChangedSize();
        }

        public void Load(System.IO.Stream rawData, Version version)
        {
            mcuUpgrade.Load(rawData, version);
        }

        /// <summary>
        /// Writes the loaded image, then resets the unit, which starts it; once the unit is back its version is
        /// read again. A unit that is gone, goes away or does not come back throws.
        /// </summary>
        public void Send()
        {
            Connect();
            try
            {
                mcuUpgrade.Send();
                communicationHelper.SendCommand(Command.Reset);
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }

            WaitForDevice(false);
            WaitForDevice(true);
            Connect();
            try
            {
                ReadVersion();
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }

            ProgressChanged.Invoke(1);
        }

        /// <summary>
        /// Sets the ids the unit shows in DFU mode. A unit that holds them already keeps them and answers with
        /// them, which throws "Pid already set to ...".
        /// </summary>
        public void SetDfuVidAndPid(int pid)
        {
            Connect();
            try
            {
                var response = communicationHelper.SendCommand(Command.SetDfuVidAndPid, GetDfuPid(pid));
                if (response.ReadByte() != 0)
                    throw new CommandFailedException(string.Format("Pid already set to {0:x8}", response.ReadInt32()));
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }
        }

        private void Connect()
        {
            if (!communicationHelper.Communication.Connect(serial))
                throw new DeviceNotFoundException("Hardware not found");
        }

        private void ReadVersion()
        {
            var response = communicationHelper.SendCommand(Command.GetVersion);
            mcuUpgrade.SetHardwareFirmwareVersion(JalbetorCodeUpgrade.GetVersion(response.Parameters8));
        }

        /// <summary>
        /// Polls every 100 ms until the unit has left the bus (present false) or is back (present true).
        /// </summary>
        private void WaitForDevice(bool present)
        {
            var end = DateTime.UtcNow + RestartTimeout;
            while (communicationHelper.Communication.FindDevices().Contains(serial) != present)
            {
                if (DateTime.UtcNow > end)
                    throw new DeviceNotFoundException(present ? "Hardware did not come back after the upgrade" : "Hardware did not restart");
                Thread.Sleep(100);
            }
        }
    }
}
