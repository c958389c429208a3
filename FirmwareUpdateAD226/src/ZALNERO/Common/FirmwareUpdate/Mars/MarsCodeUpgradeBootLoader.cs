/*
 * Wraps another IMarsFirmwareUpgrade and passes loading, data and file version through to it,
 * adding a restart cycle around its Send. A boot-loader image is sent directly. Any other image
 * first sends zeroed boot info and resets the device. The device is then watched by serial, in
 * passive scans for productId, until it disappears and comes back. After reconnecting, the wrapped
 * upgrade sends its image and boot info, and a second reset cycle follows. The wrapped progress is
 * remapped into the middle of the overall progress.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.FirmwareUpdate.Mars
{
    class MarsCodeUpgradeBootLoader : IMarsFirmwareUpgrade
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly int productId;
        private readonly IMarsFirmwareUpgrade master;
        /// <summary>
        /// Maps the wrapped 0..1 progress onto 0.33..0.66, so p = 0.5 reports 0.495.
        /// </summary>
        private double progressScale = 0.33;
        private double progressOffset = 0.33;
        /// <summary>How long a reset may take, to leave the bus or to come back on it.</summary>
        private static readonly TimeSpan RestartTimeout = TimeSpan.FromSeconds(20);

        public event Action<double> ProgressChanged = p => { };

        public MarsCodeUpgradeBootLoader(CommunicationHelper communicationHelper, int productId, IMarsFirmwareUpgrade master)
        {
            this.communicationHelper = communicationHelper;
            this.productId = productId;
            this.master = master;
            this.master.ProgressChanged += p =>
                {
                    ProgressChanged.Invoke(progressScale * p + progressOffset);
                };
        }

        #region IFirmwareUpgrade Members

        public Version FileFirmwareVersion { get { return master.FileFirmwareVersion; } }
        public Version HardwareFirmwareVersion { get; private set; }
        public string FileExtention { get { return "hex"; } }
        public string Name { get { return "MCU"; } }
        public string VersionFormat { get { return "{0}.{1:0}"; } }

        #endregion

        public long CalculateChangedSize()
        {
            throw new NotSupportedException();
        }

        public void Load(Stream data, Version version)
        {
            master.Load(data, version);
        }

        public void Send()
        {
            if (!HasData)
                return;
            // A boot-loader image is sent with no reset cycle, and its progress fills the whole
            // 0..1 range.
            if (master.IsBootLoader)
            {
                progressScale = 1;
                progressOffset = 0;
                master.Send();
                return;
            }
            // The serial is taken before disconnecting, so the same device can be recognised in
            // later scans.
            var serial = communicationHelper.Communication.Serial;
            // Zero lengths and CRCs go out before the reset; the real values are sent by
            // SendBootInfo after the image.
            communicationHelper.SendCommand(MarsHardware.Command.SetBootInfo, 0, 0, 0, 0);
            communicationHelper.SendCommand(MarsHardware.Command.Reset);
            communicationHelper.Communication.Disconnect();
            // The device must first drop off the bus and then return, giving progress 0 to 0.01
            // and then 0.01 to 0.33.
            WaitForConnection(serial, false, 0.00, 0.01);
            WaitForConnection(serial, true, 0.01, 0.33);
            // Up to ten connect attempts, with 100 ms before each one.
            for (int i = 0; i < 10; i++)
            {
                Thread.Sleep(100);
                if (communicationHelper.Communication.Connect(serial))
                    break;
            }
            ProgressChanged.Invoke(0.33);
            if (!communicationHelper.IsConnected)
                throw new DeviceNotFoundException("Hardware did not start in firmware update mode");
            master.Send();
            SendBootInfo();
            communicationHelper.SendCommand(MarsHardware.Command.Reset);
            communicationHelper.Communication.Disconnect();
            WaitForConnection(serial, false, 0.66, 0.67);
            WaitForConnection(serial, true, 0.67, 1.00);
            ProgressChanged.Invoke(1);
        }

        /// <summary>
        /// Polls every 100 ms until the serial's presence matches waitForConnect, and throws once
        /// RestartTimeout has passed.
        /// </summary>
        private void WaitForConnection(long serial, bool waitForConnect, double startProgress, double endProgress)
        {
            var progress = startProgress;
            var end = DateTime.UtcNow + RestartTimeout;
            while (true)
            {
                ProgressChanged.Invoke(progress);
                var serials = MarsHardware.FindDevicesPassive(productId);
                var isConnected = serials.Contains(serial);
                if ((isConnected && waitForConnect) || (!isConnected && !waitForConnect))
                    break;
                if (DateTime.UtcNow > end)
                    throw new DeviceNotFoundException(waitForConnect ? "Hardware did not come back after the reset" : "Hardware did not restart");
                // Each poll adds 0.01, capped at endProgress. From 0.01 to 0.33, the cap is
                // reached after 32 polls and progress then holds.
                progress = Math.Min(progress + 0.01, endProgress);
                Thread.Sleep(100);
            }
        }

        public void SetHardwareFirmwareVersion(Version version)
        {
            HardwareFirmwareVersion = version;
        }

        public bool HasData { get { return master.HasData; } }
        public bool IsBootLoader { get { return master.IsBootLoader; } }

        public void SendBootInfo()
        {
            master.SendBootInfo();
        }
    }
}
