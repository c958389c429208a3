using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.FirmwareUpdate.Mars
{
    /// <summary>
    /// One AD226 on USB, keyed by serial. The constructor connects only to read the firmware version; Send
    /// connects again for the upgrade. Its one firmware entry is the MCU image, sent through the boot loader.
    /// </summary>
    public class MarsHardware : IHardware
    {
        /// <summary>
        /// Command codes, sent as ushort.
        /// </summary>
        public enum Command : ushort
        {
            SetWriteMemoryInit = 0x405,
            SetWriteMemoryEnd = 0x406,
            SetBootInfo = 0x407,
            Reset = 0x411,
            GetVersion = 0x800,
            SendWriteMemory = 0x8000,
        }

        private readonly CommunicationHelper communicationHelper = new CommunicationHelper();
        private readonly MarsCodeUpgradeBootLoader mcuUpgrade;
        private readonly long serial;

        private MarsHardware(int productId, long serial)
        {
            this.serial = serial;
            communicationHelper.Communication = new UsbCommunication.UsbCommunication(productId, false);
            mcuUpgrade = new MarsCodeUpgradeBootLoader(communicationHelper, productId, new MarsCodeUpgrade(communicationHelper));
            mcuUpgrade.ProgressChanged += p => ProgressChanged.Invoke(p);
            Detected = communicationHelper.Communication.Connect(serial);
            if (!Detected)
                return;
            try
            {
                // The reply is the 25-byte version text that the firmware image carries.
                var version = MarsCodeUpgrade.GetVersion(communicationHelper.SendCommand(Command.GetVersion).Parameters8);
                mcuUpgrade.SetHardwareFirmwareVersion(version);
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }
        }

        /// <summary>
        /// The AD226 units present now, each asked for its firmware version.
        /// </summary>
        public static IEnumerable<MarsHardware> FindDevices(int productId)
        {
            return FindDevicesPassive(productId).Select(serial => new MarsHardware(productId, serial)).Where(h => h.Detected).ToList();
        }

        /// <summary>
        /// The serials of the units present now, without connecting to them.
        /// </summary>
        public static IEnumerable<long> FindDevicesPassive(int productId)
        {
            return new UsbCommunication.UsbCommunication(productId, false).FindDevices();
        }

        public override string ToString()
        {
            return string.Format("AD226, {0}", serial);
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
        public string Name { get { return "AD226"; } }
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
        /// Sends the loaded image. The boot loader sequence restarts the unit and leaves it disconnected.
        /// </summary>
        public void Send()
        {
            if (!communicationHelper.Communication.Connect(serial))
                throw new DeviceNotFoundException("Hardware not found");
            try
            {
                mcuUpgrade.Send();
            }
            finally
            {
                communicationHelper.Communication.Disconnect();
            }
        }
    }
}
