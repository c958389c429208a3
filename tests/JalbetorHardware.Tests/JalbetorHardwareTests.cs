/*
 * Checks the Jalbetor device library against the simulated units: connecting and reconnecting
 * through JalbetorHardwareModel, the connect sequence of each product, PC control mode, display
 * capture, keys sent to and received from the unit, LEDs, the patient button, clock, serial
 * number, backlight, reset index, plug states, format and reset, and licences. The assembly turns
 * off test parallelization, so the tests act on the simulated units one at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Xunit;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.License;
using ZALNERO.Common.License.Enumerators;
using ZALNERO.Common.UsbCommunication;
using HardwarePlugState = Seldavex.Jalbetor.JalbetorHardware.Communication.HardwarePlugState;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalbetorHardware.Tests
{
    // The jobs of the Jalbetor device library (011), through JalbetorHardwareModel and JalbetorHardwareFactory over
    // the simulated units of SimulatedDevices/JalbetorDevice.txt.
    public class JalbetorHardwareTests : UnitTests
    {
        [Fact]
        public void Model_ConnectsTheAD528_ReadsItsVersions_AndTellsWhenItIsLostAndBack()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var model = new JalbetorHardwareModel(new ProductIdList(new[] { 19 }));
            try
            {
                // The model connects in the background, so the test waits before it reads the
                // hardware.
                WaitUntil(() => model.IsConnected);
                var hardware = model.Hardware;
                Assert.Equal(new long[] { 528001 }, hardware.DetectedHardware);
                Assert.Equal("AD528 Audiometer", hardware.ProductName);
                Assert.Equal(HardwareId.JalbetorHardware, hardware.GetInterface<HardwareId>());
                var versions = model.GetInterface<IVersionInfo>();
                Assert.Equal(new Version(3, 0), versions.HardwareVersion);
                // The expected firmware version is built by VersionHelper from the major number,
                // the minor number and a build time.
                Assert.Equal(VersionHelper.GetVersionFromFirmware(1, 5, new DateTime(2021, 3, 4, 12, 0, 0)), versions.FirmwareVersion);

                var lost = 0;
                hardware.ConnectionLost += () => lost++;
                // ConnectionLost fires at once, during Restart, and both the hardware and the
                // model report the loss. The model then reconnects by itself.
                unit.Restart();
                Assert.Equal(1, lost);
                Assert.False(hardware.Connected);
                Assert.False(model.IsConnected);
                WaitUntil(() => model.IsConnected);
                Assert.True(hardware.Connected);
            }
            finally
            {
                // The model is disconnected in finally, so a failed assertion does not leave it
                // connected.
                model.Disconnect();
            }
        }

        [Theory]
        [InlineData(JalbetorDevice.MA33, "MA33 Audiometer")]
        [InlineData(JalbetorDevice.Pilot, "Pilot Audiometer")]
        [InlineData(JalbetorDevice.RA360, "RA360 Screening Audiometer")]
        public void Connect_AnswersTheConnectSequenceOfEachProduct(int productId, string productName)
        {
            // Connect returns these products as general hardware. They have events enabled on the
            // unit after the connect sequence.
            var hardware = Connect(productId);
            Assert.Equal(productName, hardware.ProductName);
            Assert.Equal(HardwareId.GeneralHardware, hardware.GetInterface<HardwareId>());
            Assert.True(Unit(productId).EventsEnabled);
            // Only the AD528 has a file system and LEDs.
            Assert.Null(hardware.GetInterface<IFileHandler>());
            Assert.Null(hardware.GetInterface<ILedControl>());
        }

        [Fact]
        public void PcControlMode_ReachesTheUnit_AndIsSentAgainAfterAReconnect()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var mode = hardware.GetInterface<IPcControlMode>();
            // A connection sets FullControl on the unit, and every change of PcControlMode is sent
            // straight away.
            Assert.Equal((byte)PcControlMode.FullControl, unit.PcControlMode);
            mode.PcControlMode = PcControlMode.None;
            Assert.Equal((byte)PcControlMode.None, unit.PcControlMode);
            mode.PcControlMode = PcControlMode.FullControl;
            Assert.Equal((byte)PcControlMode.FullControl, unit.PcControlMode);

            // A restart clears the unit's mode to 0. After a reconnect by serial number, the
            // library sends the mode it last set again.
            unit.Restart();
            Assert.Equal(0, unit.PcControlMode);
            WaitUntil(() => unit.Present);
            Assert.True(hardware.Connect(unit.Serial));
            Assert.Equal((byte)PcControlMode.FullControl, unit.PcControlMode);
            // Disconnect sets the unit to None.
            hardware.Disconnect();
            Assert.Equal((byte)PcControlMode.None, unit.PcControlMode);
        }

        [Fact]
        public void GetDisplay_GivesTheUnitsDisplay_UpsideDown_AsABmp()
        {
            // The returned bytes are a BMP file, starting with "BM". Row y of the capture is row
            // height-1-y of the unit's display.
            var display = Connect(JalbetorDevice.AD528).GetInterface<IScreenCapture>().GetDisplay();
            var file = Path.Combine(Path.GetDirectoryName(typeof(SimulatedDevice).Assembly.Location), "SimulatedDevices", "AD528Display.bmp");
            using (var original = new Bitmap(file))
            using (var shown = new Bitmap(new MemoryStream(display)))
            {
                Assert.Equal("BM", System.Text.Encoding.ASCII.GetString(display, 0, 2));
                Assert.Equal(original.Size, shown.Size);
                for (int y = 0; y < original.Height; y++)
                    for (int x = 0; x < original.Width; x++)
                        Assert.Equal(original.GetPixel(x, original.Height - 1 - y).ToArgb(), shown.GetPixel(x, y).ToArgb());
            }
        }

        [Fact]
        public void KeyboardHelper_SendsKeysWithShift_AndTheRotaryAndToneKeysAsTheirFunctions()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var keyboard = Connect(JalbetorDevice.AD528).GetInterface<IKeyboardHelper>();
            // Each press and each release sends one function code and value pair, in order. The
            // release with Shift carries 0x1000000 in the value, over the key's 0x2. The rotary
            // and tone keys send their own function codes with value 0.
            keyboard.OnKeyDown((int)CenturionKey.F1);
            keyboard.OnKeyUp((int)CenturionKey.F1 | (int)CenturionKey.Shift);
            keyboard.OnKeyDown((int)CenturionKey.Rotary1);
            keyboard.OnKeyUp((int)CenturionKey.Rotary1);
            keyboard.OnKeyDown((int)CenturionKey.Rotary2);
            keyboard.OnKeyUp((int)CenturionKey.Rotary2);
            keyboard.OnKeyDown((int)CenturionKey.Tone);
            keyboard.OnKeyUp((int)CenturionKey.Tone);
            Assert.Equal(new[]
            {
                Tuple.Create((ushort)0x1000, 0x2), Tuple.Create((ushort)0x1001, 0x1000002),
                Tuple.Create((ushort)0x2001, 0), Tuple.Create((ushort)0x2000, 0),
                Tuple.Create((ushort)0x3001, 0), Tuple.Create((ushort)0x3000, 0),
                Tuple.Create((ushort)0x4000, 0), Tuple.Create((ushort)0x4001, 0)
            }, unit.KeyFunctions);
        }

        [Fact]
        public void Leds_AreSetOnlyInPcOverRide_AndTheUnitsLedStatusGivesEachChangedLed()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var changes = new List<Tuple<bool?, CenturionLed>>();
            hardware.GetInterface<ILedStateUpdate>().LedChange += (on, led) => changes.Add(Tuple.Create(on, (CenturionLed)led));
            var leds = hardware.GetInterface<ILedControl>();

            // Outside PcOverRide the LED request is ignored, and the unit's Tone LED stays 0.
            leds.SetSingleDiode((int)CenturionLed.Tone, LedState.On);
            Assert.Equal(0, unit.Leds[(int)CenturionLed.Tone]);

            hardware.GetInterface<IPcControlMode>().PcControlMode = PcControlMode.PcOverRide;
            // In PcOverRide, LedState.On appears on the unit as 2.
            leds.SetSingleDiode((int)CenturionLed.Ff2, LedState.On);
            Assert.Equal(2, unit.Leds[(int)CenturionLed.Ff2]);
            // The first status reports every LED.
            Assert.Equal(16, changes.Count);
            // The first status lists all 16 LEDs, indexed by their CenturionLed value.
            Assert.Equal(Tuple.Create((bool?)true, CenturionLed.Ff2), changes[(int)CenturionLed.Ff2]);
            Assert.Equal(Tuple.Create((bool?)false, CenturionLed.Talkback), changes[(int)CenturionLed.Talkback]);

            changes.Clear();
            // Unit values map to events: 1 gives true, 3 gives null, and 0 gives false. Only
            // changed LEDs are reported, one event each.
            unit.SetLed((int)CenturionLed.LeftPhone, 1);
            unit.SetLed((int)CenturionLed.Ff2, 3);
            unit.SetLed((int)CenturionLed.LeftPhone, 0);
            Assert.Equal(new[]
            {
                Tuple.Create((bool?)true, CenturionLed.LeftPhone), Tuple.Create((bool?)null, CenturionLed.Ff2),
                Tuple.Create((bool?)false, CenturionLed.LeftPhone)
            }, changes);
        }

        [Fact]
        public void UnitKeysAndPatientButton_ReachTheAudiometerKeyboardAndPatientResponse()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var keys = new List<string>();
            var keyboard = hardware.GetInterface<IAudiometerKeyboard>();
            keyboard.KeyDown += key => keys.Add("down " + key);
            keyboard.KeyUp += key => keys.Add("up " + key);
            var responses = new List<PatientResponse>();
            hardware.GetInterface<IPatientResponse>().PatientResponseChanged += responses.Add;

            // The first press carries the shift bit but reports only KeyF2 down. The third, with
            // the shift bit alone, reports Shift down.
            unit.PressKey(0x1000, 0x4 | 0x1000000);
            unit.PressKey(0x1001, 0x4);
            unit.PressKey(0x1000, 0x1000000);
            unit.PressKey(0x2001, 0);
            unit.PressKey(0x3000, 0);
            unit.PressKey(0x4000, 0);
            Assert.Equal(new[] { "down KeyF2", "up KeyF2", "down Shift", "down Frequency", "up Level", "down Tone" }, keys);

            // A button press raises ManualResponse then ResponseButtonDown. A release raises
            // PatientResponseEnd then ResponseButtonUp.
            unit.PatientButton(true);
            unit.PatientButton(false);
            Assert.Equal(new List<PatientResponse>
            {
                PatientResponse.ManualResponse, PatientResponse.ResponseButtonDown,
                PatientResponse.PatientResponseEnd, PatientResponse.ResponseButtonUp
            }, responses);
        }

        [Fact]
        public void UnitKeys_OfPilotAndRA360_AreDecodedByTheirKeyboards()
        {
            var keys = new List<string>();
            // The same unit codes are decoded by each product's own keyboard. The Pilot names its
            // keys, while the RA360 reports some as plain numbers. Lines are labelled with the
            // product id.
            foreach (var productId in new[] { JalbetorDevice.Pilot, JalbetorDevice.RA360 })
            {
                var keyboard = Connect(productId).GetInterface<IAudiometerKeyboard>();
                keyboard.KeyDown += key => keys.Add(productId + " down " + key);
                keyboard.KeyUp += key => keys.Add(productId + " up " + key);
                var unit = Unit(productId);
                unit.PressKey(0x1000, 0x200);
                // An external keyboard's code presses a key, the next one releases it.
                unit.PressKey(0x1002, 65);
                unit.PressKey(0x1002, 0);
                unit.PressKey(0x4000, 0);
            }
            Assert.Equal(new[]
            {
                "4123 down FTest", "4123 down 65", "4123 up 65", "4123 down Tone",
                "49155 down 100009", "49155 down 65", "49155 up 65", "49155 down 100063"
            }, keys);
        }

        [Fact]
        public void ClockSerialNumberBacklightAndResetIndex_AreSetOnTheUnit_AndReadBack()
        {
            var clock = Connect(JalbetorDevice.AD528).GetInterface<IRealTimeClock>();
            // The library's clock must be within two seconds of the unit's.
            Assert.InRange((clock.DateTime - Unit(JalbetorDevice.AD528).Clock).TotalSeconds, -2, 2);
            clock.DateTime = new DateTime(2030, 1, 2, 3, 4, 5);
            // After setting, the read-back may be up to two seconds later, since the clock keeps
            // running.
            Assert.InRange((clock.DateTime - new DateTime(2030, 1, 2, 3, 4, 5)).TotalSeconds, 0, 2);

            var ra360 = Unit(JalbetorDevice.RA360);
            var hardware = Connect(JalbetorDevice.RA360);
            var serialNumber = hardware.GetInterface<IDeviceSerialNumber>();
            Assert.Equal("RA360-22-000123", serialNumber.SerialNumber);
            // SetSerialNumber writes to the unit, and the next read gives the new value.
            serialNumber.SetSerialNumber("RA360-24-000777");
            Assert.Equal("RA360-24-000777", ra360.SerialNumber);
            Assert.Equal("RA360-24-000777", serialNumber.SerialNumber);
            hardware.GetInterface<IBacklightControl>().Level = 40;
            Assert.Equal(40, ra360.Backlight);

            var resetIndex = Connect(JalbetorDevice.Pilot).GetInterface<PilotResetIndex>();
            Assert.Equal(ResetIndex.International, resetIndex.ResetIndex);
            // Setting German stores 2 on the unit.
            resetIndex.ResetIndex = ResetIndex.German;
            Assert.Equal(2, Unit(JalbetorDevice.Pilot).ResetIndex);
        }

        [Fact]
        public void PlugStateConverter_ACorrectPlugIsActivated_AnIncorrectOneIsNotInItsPort()
        {
            // The converter's indexer maps both correct states to PlugActivated and both incorrect
            // states to NotInPort.
            var converter = new PlugStateConverter();
            Assert.Equal(new[] { PlugState.PlugActivated, PlugState.PlugActivated, PlugState.NotInPort, PlugState.NotInPort },
                new[] { HardwarePlugState.Correct, HardwarePlugState.ExtSpeakerCorrect, HardwarePlugState.NotCorrect, HardwarePlugState.ExtSpeakerNotCorrect }
                    .Select(state => converter[state]).ToArray());
        }

        [Fact]
        public void Format_CompletesWhenTheUnitReportsIt_AndReset_ReturnsOnceTheUnitRestarted()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var hardware = Connect(JalbetorDevice.AD528);
            var format = hardware.GetInterface<IStorageFormat>();
            bool? completed = null;
            var progress = 0.0;
            format.ProgressChanged += value => progress = value;
            format.Completed += result => completed = result;
            // Format returns before the work is done. The result arrives through Completed, so the
            // test waits for it, with progress ending at 1.
            format.Format();
            WaitUntil(() => completed != null, 15000);
            Assert.True(completed);
            Assert.Equal(1, progress);
            Assert.Equal(1, unit.Formats);

            // Reset returns once the unit has started again: it is present and the hardware is
            // disconnected, yet a reconnect by serial number succeeds.
            hardware.GetInterface<IBoot>().Reset();
            Assert.Equal(1, unit.Starts);
            Assert.False(hardware.Connected);
            Assert.True(unit.Present);
            Assert.True(hardware.Connect(unit.Serial));
        }

        [Fact]
        public void Licences_TheUnitHoldsNone_TheBaseFrameNeedsNone()
        {
            var hardware = Connect(JalbetorDevice.AD528);
            var license = hardware.GetInterface<ILicense>();
            // The unit holds no licences, but the CHipFrame check with Types.Empty passes
            // regardless, and the licence list still reports a single value.
            Assert.False(license.IsLicensed(Types.General, Types.seldavexRi));
            Assert.False(license.IsLicensed(Types.General, Types.seldavexRiFitFunction));
            Assert.True(license.IsLicensed(Types.CHipFrame, Types.Empty));
            Assert.Equal(new[] { (Types)13063 }, hardware.GetInterface<ILicenseList>().Values);
        }
    }
}
