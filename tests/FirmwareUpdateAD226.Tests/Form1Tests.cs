/*
 * Tests the AD226 firmware updater. Form1's private controls are read and its private click
 * handlers are invoked by reflection, while the simulated device records every command it
 * receives. Each test starts from a freshly loaded simulation and captures message boxes instead
 * of showing them. The sequence checks pin down the upgrade protocol: boot info is cleared and the
 * unit reset, the high region is written before the low region in 64-byte blocks, and then the
 * lengths and CRC32s of both regions are sent with a final reset. MarsHardware is also used
 * directly, for hex and plain images and for a device that disappears.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using FirmwareUpdateAD226;
using Xunit;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.FirmwareUpdate.Mars;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;

namespace FirmwareUpdateAD226.Tests
{
    // The jobs of the AD226 firmware updater, driven through Form1's handlers over the simulated AD226.
    public class Form1Tests
    {
        /// <summary>
        /// Holds each message box as "caption: text", in the order the form raised them.
        /// </summary>
        private readonly List<string> shown = new List<string>();

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets a present device, a
        /// reloaded simulation and its own empty list. The handler answers OK so that no dialog
        /// blocks the run.
        /// </summary>
        public Form1Tests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            ZALNERO.Common.UI.MessageBox.Handler = (text, caption, buttons, icon) =>
            {
                shown.Add(caption + ": " + text);
                return DialogResult.OK;
            };
        }

        /// <summary>
        /// Reads a private instance field of Form1 by name. A misspelt name makes GetField return
        /// null, and the test then fails with a NullReferenceException.
        /// </summary>
        private static T Get<T>(Form1 form, string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Calls a private click handler with a null sender and null event args, as if the button
        /// were clicked; the handlers therefore must not rely on either argument.
        /// </summary>
        private static void Click(Form1 form, string handler) =>
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        /// <summary>
        /// Single throws when the simulation holds no MarsDevice or more than one.
        /// </summary>
        private static MarsDevice Device => SimulatedDevice.Devices.OfType<MarsDevice>().Single();

        [Fact]
        public void StartAndDetect_ListsTheDevice_ShowsFileAndDeviceVersions_AndEmptiesTheListWithoutOne()
        {
            // The constructor already runs detection, so the list and both version labels are
            // filled before any click.
            using (var form = new Form1())
            {
                var combo = Get<ComboBox>(form, "comboBoxHardware");
                Assert.Equal(new[] { "AD226, 226001" }, combo.Items.Cast<object>().Select(i => i.ToString()));
                Assert.Equal(0, combo.SelectedIndex);
                Assert.True(Get<Button>(form, "buttonUpgrade").Enabled);
                Assert.Equal("1.12", Get<Label>(form, "labelFileVersion").Text);
                Assert.Equal("1.10", Get<Label>(form, "labelHardwareFirmwareVersion").Text);

                // With NoDevice set, the next detection finds nothing, which must empty the list
                // and disable Upgrade.
                SimulatedDevice.NoDevice = true;
                Click(form, "ButtonDetectClick");
                Assert.Empty(combo.Items);
                Assert.False(Get<Button>(form, "buttonUpgrade").Enabled);
            }
        }

        [Fact]
        public void Upgrade_SendsHighThenLowRegion_BootInfoAndReset_ThenShowsTheNewVersion()
        {
            // The embedded image: 301 bytes from 0x8000 and 39 bytes from 0x80000000 (the version text first),
            // each padded with 0xFF to an even length.
            var low = Enumerable.Range(0, 301).Select(i => (byte)(i * 7 + 3)).Concat(new byte[] { 0xFF }).ToArray();
            var high = Encoding.ASCII.GetBytes("Mar 04 2021 12:00:00 1.12").Concat(Enumerable.Range(0, 14).Select(i => (byte)i)).Concat(new byte[] { 0xFF }).ToArray();
            // The high region is 25 version characters plus 14 bytes plus one pad byte, which
            // gives 40 bytes sent as one block. The low region is 302 bytes, sent as four 64-byte
            // blocks and one of 46 (256 + 46 = 302).
            var expected = new List<string> { "SetBootInfo 0 0 0 0", "Reset", "SetWriteMemoryInit 2 0 40", "SendWriteMemory 40", "SetWriteMemoryEnd", "SetWriteMemoryInit 1 0 302" };
            expected.AddRange(Enumerable.Repeat("SendWriteMemory 64", 4).Concat(new[] { "SendWriteMemory 46", "SetWriteMemoryEnd" }));
            // The final boot info gives each region's length and its CRC32 over the padded bytes,
            // low region first.
            expected.Add($"SetBootInfo 302 {new Crc32().GetCrc32(new MemoryStream(low))} 40 {new Crc32().GetCrc32(new MemoryStream(high))}");
            expected.Add("Reset");

            using (var form = new Form1())
            {
                Click(form, "ButtonUpgradeClick");
                Assert.Equal(expected, Device.Received);
                Assert.Equal(low, Device.Region(1));
                Assert.Equal(high, Device.Region(2));
                Assert.False(Device.InBootLoader);
                Assert.Equal(new[] { "Firmware Updated: Firmware Upgraded  successfuly" }, shown);

                Click(form, "ButtonDetectClick");
                Assert.Equal("1.12", Get<Label>(form, "labelHardwareFirmwareVersion").Text);
                Assert.Equal("1.12", Get<Label>(form, "labelFileVersion").Text);
            }
        }

        /// <summary>An Intel HEX record: type, 16-bit address, data, checksum.</summary>
        private static string Record(int type, int address, params byte[] data)
        {
            // Builds the record as byte count, big-endian address and type, followed by the data.
            var bytes = new[] { (byte)data.Length, (byte)(address >> 8), (byte)address, (byte)type }.Concat(data).ToArray();
            // The checksum is the negated byte sum, truncated to a byte. For Record(1, 0) the
            // bytes are 00 00 00 01, which sum to 1, so the checksum is FF and the record is
            // ":00000001FF".
            return ":" + string.Concat(bytes.Select(b => b.ToString("X2"))) + ((byte)-bytes.Sum(b => b)).ToString("X2") + "\n";
        }

        private static readonly byte[] Low = Enumerable.Range(0, 16).Select(i => (byte)(i + 1)).ToArray();
        private static readonly byte[] High = Encoding.ASCII.GetBytes("Mar 04 2021 12:00:00 1.14\0");

        /// <summary>A hex image whose high region starts 0x100 above its base.</summary>
        private static MemoryStream Image() => new MemoryStream(Encoding.ASCII.GetBytes(Record(4, 0, 0, 0) + Record(0, 0x8000, Low)
            + Record(4, 0, 0x80, 0) + Record(0, 0x100, High) + Record(1, 0)));

        [Fact]
        public void Upgrade_WritesAHighRegionAboveItsBase_ThenAPlainImageWithoutAHighRegion()
        {
            var hardware = MarsHardware.FindDevices(8).Single();
            // Load takes the image stream and null as its second argument; this test checks only
            // the regions the device receives.
            hardware.Load(Image(), null);
            hardware.Send();
            Assert.Equal(Low, Device.Region(1));
            Assert.Equal(High, Device.Region(2));

            // Raw bytes with no hex records are loaded as a low region only, so the second send
            // must not open region 2.
            var plain = Enumerable.Range(0, 32).Select(i => (byte)(0xF0 - i)).ToArray();
            hardware.Load(new MemoryStream(plain), null);
            // Received is cleared after Load so that only the second Send's commands are checked.
            Device.Received.Clear();
            hardware.Send();
            Assert.Equal(plain, Device.Region(1));
            Assert.DoesNotContain(Device.Received, r => r.StartsWith("SetWriteMemoryInit 2"));
        }

        [Fact]
        public void Close_EndsTheProgram()
        {
            var form = new Form1();
            form.Shown += (s, e) => Click(form, "ButtonCloseClick");
            // Application.Run returns only when the form closes; the Shown handler clicks Close
            // once the loop is running, and the form must then be disposed.
            Application.Run(form);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void Upgrade_OfADeviceThatIsGone_Fails()
        {
            var hardware = MarsHardware.FindDevices(8).Single();
            SimulatedDevice.NoDevice = true;
            // Without a device, Send fails before it sends anything.
            Assert.Throws<DeviceNotFoundException>(() => hardware.Send());
            Assert.Empty(Device.Received);

            // A unit that restarts for the upgrade and does not come back.
            SimulatedDevice.NoDevice = false;
            hardware.Load(Image(), null);
            // `|=` keeps NoDevice true once any progress is reported, so the device stays gone
            // after the reset. Received shows that only the boot-info clear and the reset got
            // through.
            hardware.ProgressChanged += p => SimulatedDevice.NoDevice |= p > 0;
            Assert.Throws<DeviceNotFoundException>(() => hardware.Send());
            Assert.Equal(new[] { "SetBootInfo 0 0 0 0", "Reset" }, Device.Received);
        }
    }
}
