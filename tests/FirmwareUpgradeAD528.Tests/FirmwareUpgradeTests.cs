using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Common.Extensions;
using Xunit;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.FirmwareUpdate.Jalbetor;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FirmwareUpgradeAD528.Tests
{
    // The jobs of the AD528 firmware upgrade (009 -> 010's UpgradeWindow), through the JalbetorHardware and
    // FirmwareUpgrader calls that UpgradeWindow makes, over the simulated AD528 (the window is WPF, which does not
    // run under Mono).
    public class FirmwareUpgradeTests
    {
        private const int AD528 = 19;
        private const ushort FlashBankA = 0x10, FlashBankB = 0x11, SpifiFlash = 0x12;

        public FirmwareUpgradeTests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            // App.OnStartup -> UpgradeWindow.Create(Resources.Centurion, 19, args)
            FirmwareReader.McuFirmware = Centurion;
        }

        private static byte[] Centurion =>
            (byte[])Assembly.Load("Seldavex.Jalbetor.FirmwareUpgradeAD528").GetType("Seldavex.Jalbetor.FirmwareUpgradeAD528.Properties.Resources")
                .GetProperty("Centurion", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private static JalbetorDevice Unit => SimulatedDevice.Devices.OfType<JalbetorDevice>().Single(d => d.ProductId == AD528);

        // buttonDetect_Click with its one unit selected: comboBoxHardware_SelectedIndexChanged.
        private static JalbetorHardware Select()
        {
            var hardware = (JalbetorHardware)JalbetorHardware.FindDevices(AD528, true).Cast<IHardware>().Single();
            Assert.True(hardware.Detected);
            Assert.True(FirmwareUpgrader.CheckFirmwareVersion(hardware));
            return hardware;
        }

        // FindFileVersions: labelFirmwareVersion and labelFileMcuVersion.
        private static string[] Versions(JalbetorHardware hardware) =>
            new[] { hardware.GetVersion(u => u.HardwareFirmwareVersion), hardware.McuUpgrade.GetVersion(u => u.FileFirmwareVersion) };

        [Fact]
        public void Detect_ListsTheAD528_AndNoneWithoutAUnit()
        {
            // The window's placeholder before detection: its title and file version.
            var placeholder = new JalbetorHardware(0, AD528);
            Assert.False(placeholder.Detected);
            Assert.Equal("AD528", placeholder.ProductName);
            FirmwareUpgrader.CheckFirmwareVersion(placeholder);
            Assert.Equal(new[] { "", "1.10" }, Versions(placeholder));

            Assert.Equal(new[] { "AD528, 528001" }, JalbetorHardware.FindDevices(AD528, true).Select(h => h.ToString()));

            // No unit: nothing is selected, and with -a Create logs "No Device Found" and returns no window.
            SimulatedDevice.NoDevice = true;
            Assert.Empty(JalbetorHardware.FindDevices(AD528, true));
        }

        [Fact]
        public void Select_ShowsTheUnitsAndTheImagesVersions_TheImageIsNewer()
        {
            var hardware = Select();
            Assert.Equal(new[] { "1.05", "1.10" }, Versions(hardware));
            // buttonSend_Click asks first (OlderFirmwareWarning) only when the file's version is not above the unit's.
            Assert.True(hardware.FileFirmwareVersion > hardware.HardwareFirmwareVersion);
        }

        [Fact]
        public void Upgrade_SendsTheImageWithProgress_ThenTheUnitReportsItsVersion_AndASecondUpgradeAsksFirst()
        {
            var hardware = Select();
            var progress = new List<double>();
            hardware.ProgressChanged += progress.Add;
            hardware.Send();

            Assert.Equal(progress.OrderBy(p => p), progress);
            Assert.True(progress.Count > 5);
            Assert.Equal(1, progress.Last());
            Assert.Equal(1, Unit.Starts);
            var hex = Encoding.ASCII.GetString(Centurion);
            Assert.Equal(Records(hex, ":10"), Unit.Firmware(FlashBankA).Concat(Unit.Firmware(SpifiFlash)).ToArray());
            Assert.Equal(288, Unit.Firmware(FlashBankA).Length);
            Assert.Null(Unit.Firmware(FlashBankB));

            // UpdateDone shows the versions of the upgraded unit, and Detect finds it with the image's version.
            Assert.Equal(new[] { "1.10", "1.10" }, Versions(hardware));
            var again = Select();
            Assert.Equal(new[] { "1.10", "1.10" }, Versions(again));
            Assert.True(again.FileFirmwareVersion <= again.HardwareFirmwareVersion);
        }

        [Fact]
        public void Upgrade_OfAUnitThatGoesAway_Fails_AndTheUnitKeepsItsFirmware()
        {
            var hardware = Select();
            hardware.ProgressChanged += p =>
            {
                if (Unit.Starts == 0)
                    Unit.Restart();
            };
            Assert.Throws<IOException>(() => hardware.Send());
            Assert.Null(Unit.Firmware(FlashBankA));
            System.Threading.Thread.Sleep(300);
            Assert.Equal(new[] { "1.05", "1.10" }, Versions(Select()));

            SimulatedDevice.NoDevice = true;
            Assert.Throws<DeviceNotFoundException>(() => hardware.Send());
        }

        [Fact]
        public void ProgramOption_SetsTheDfuIdsAfterTheUpgrade_AndASecondTimeTheUnitAnswersTheyAreSet()
        {
            var hardware = Select();
            hardware.Send();
            hardware.SetDfuVidAndPid(AD528);
            Assert.Equal(JalbetorHardware.GetDfuPid(AD528), Unit.DfuVidAndPid);
            Assert.Equal("1fc90013", $"{JalbetorHardware.GetDfuPid(AD528):x8}");

            // UpdateDone only logs an answer starting "Pid already set to".
            var answer = Assert.Throws<CommandFailedException>(() => hardware.SetDfuVidAndPid(AD528));
            Assert.Equal("Pid already set to 1fc90013", answer.Message);
        }

        [Fact]
        public void AnImage_IsReadIntoItsRegionsFromTheirStart_GapsErased_WithoutVersionTextItIsVersion0()
        {
            // Bank B only: 4 bytes at offset 0x10 and 2 at 0x18 (a record outside every region is left out).
            FirmwareReader.McuFirmware = Encoding.ASCII.GetBytes(
                ":020000041B00DF\r\n:0400100001020304E2\r\n:020018000506DB\r\n:020000040000FA\r\n:010000009966\r\n:00000001FF\r\n");
            var hardware = Select();
            Assert.Equal(new Version(0, 0), new FirmwareUpgrader(hardware).FileFirmwareVersion);
            Assert.Equal(new[] { "1.05", "" }, Versions(hardware));

            hardware.Send();
            var erased = Enumerable.Repeat((byte)0xFF, 16);
            Assert.Equal(erased.Concat(new byte[] { 1, 2, 3, 4, 0xFF, 0xFF, 0xFF, 0xFF, 5, 6 }), Unit.Firmware(FlashBankB));
            Assert.Equal("1.05", hardware.GetVersion(u => u.HardwareFirmwareVersion));
        }

        // The data bytes of the records of this length, in order.
        private static byte[] Records(string hex, string prefix) =>
            hex.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Where(l => l.StartsWith(prefix))
                .SelectMany(l => Enumerable.Range(0, 16).Select(i => Convert.ToByte(l.Substring(9 + 2 * i, 2), 16))).ToArray();
    }
}
