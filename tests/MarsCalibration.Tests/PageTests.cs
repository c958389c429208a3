/*
 * Exercises the calibration tool's remaining pages through a Session. It covers the save question
 * on closing, what leaving a page or losing the device does, and how the output page turns its
 * controls into DAC values. It also checks how one attenuator row drives whichever channel is
 * chosen, the USB and flash tests with formatting, and the device clock. Most checks read the
 * simulated device directly, so each page is judged by its effect on the device.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Test;
using ZALNERO.Mars.Hardware;
using static MarsCalibration.Tests.Session;

namespace MarsCalibration.Tests
{
    public class PageTests
    {
        [Fact]
        public void ClosingWithChangesAsksToSave()
        {
            // OK stands for the OK button, which saves and closes without asking.
            foreach (DialogResult answer in new[] { DialogResult.Cancel, DialogResult.No, DialogResult.Yes, DialogResult.OK })
            {
                using (Session s = new Session())
                {
                    DateTime before = s.Device.NextCalibrationDate;
                    Get<DateTimePicker>(s.Main, "dateTimePickerNextCalibrationDate").Value = new DateTime(2032, 2, 2);
                    s.Answer = answer;
                    if (answer == DialogResult.OK)
                    {
                        Click(s.Form, "buttonOK_Click");
                    }
                    else
                    {
                        s.Form.Close();
                    }
                    // Yes shows two messages, the question and one more; every other answer shows
                    // just one.
                    Assert.Equal(answer == DialogResult.Yes ? 2 : 1, s.Shown.Count);
                    // Cancel keeps the form open and the device connected; every other answer
                    // closes the form and disconnects.
                    Assert.Equal(answer == DialogResult.Cancel, s.Form.Visible);
                    Assert.Equal(answer != DialogResult.Cancel, !s.Device.Connected);
                    // The device is connected again before its stored date is compared.
                    s.Device.Connect(0);
                    bool saved = answer == DialogResult.Yes || answer == DialogResult.OK;
                    // Only Yes and OK keep the new date; Cancel and No leave the date from before.
                    Assert.Equal(saved ? new DateTime(2032, 2, 2) : before, s.Device.NextCalibrationDate);
                }
            }
        }

        [Fact]
        public void SwitchingPagesDeactivatesTheOldOneAndALostConnectionReturnsToMain()
        {
            using (Session s = new Session())
            {
                Control output = s.Open<Control>("Output");
                // The offset is stored only when the page is left, which opening Attenuators does.
                Get<AdjustControl>(output, "adjustControlOffset").Value = 3850;
                Control attenuators = s.Open<Control>("Attenuators");
                Assert.Equal((short)3850, s.Device.GetValue(ImportExportOption.None, "Output0.Offset", (short)0));
                Assert.Same(attenuators, Get<Control>(s.Form, "groupBoxActive").Controls[0]);
                Get<CheckBox>(Get<SingleOutputTest>(attenuators, "singleOutputTest"), "checkBoxToneSwitch").Checked = true;
                Assert.True(s.Device.OutputAttenuators[0].SoundOn);

                // Losing the device returns to Main, switches the running tone off and disables
                // writing.
                s.Device.Present = false;
                Application.DoEvents();
                Assert.Same(s.Main, Get<Control>(s.Form, "groupBoxActive").Controls[0]);
                Assert.False(s.Device.OutputAttenuators[0].SoundOn);
                Assert.False(Get<Button>(s.Main, "buttonWriteHw").Enabled);
            }
        }

        [Fact]
        public void OutputPageDrivesTheDacsAndStoresThemWhenLeft()
        {
            using (Session s = new Session())
            {
                Control page = s.Open<Control>("Output");
                AdjustControl level = Get<AdjustControl>(page, "adjustControlLevel");
                AdjustControl offset = Get<AdjustControl>(page, "adjustControlOffset");
                AdjustControl gain = Get<AdjustControl>(page, "adjustControlGain");
                offset.Value = 3810;
                // With the level untouched, the DAC gets the offset alone.
                Assert.Equal(3810, s.Device.OutputDac[0]);
                Assert.True(s.Changed);
                level.Value = -60;
                // Each -60 of level subtracts 1575 times the gain: 3810 - 1575 = 2235 at gain 1.
                Assert.Equal(3810 - 1575, s.Device.OutputDac[0]);
                gain.Value = 1.001;
                gain.Value = 1.002;
                // At gain 1.002 the step is 1578.15, so 3810 - 1578.15 = 2231.85, which ToInt16
                // rounds to 2232.
                Assert.Equal(Convert.ToInt16(3810 - 1.002f * 1575), s.Device.OutputDac[0]);
                level.Value = -120;
                // At -120 the step doubles: 3810 - 3156.3 = 653.7, which rounds to 654.
                Assert.Equal(Convert.ToInt16(3810 - 2 * 1.002f * 1575), s.Device.OutputDac[0]);

                Get<ComboBox>(page, "comboBoxOutput").SelectedIndex = 1;
                // Switching output shows the second output's own offset, 3800.
                Assert.Equal(3800, offset.Value);
                offset.Value = 3790;
                // The second output keeps the -120 level but uses gain 1: 3790 - 2 × 1575 = 640.
                Assert.Equal(Convert.ToInt16(3790 - 2 * 1575), s.Device.OutputDac[1]);
                // Switching outputs within the page stores nothing yet, so output 0 still holds
                // the 3800 stored before.
                Assert.Equal((short)3800, s.Device.GetValue(ImportExportOption.None, "Output0.Offset", (short)0));

                s.OpenMain();
                // Leaving the page stores every edited offset and gain, for both outputs.
                Assert.Equal((short)3810, s.Device.GetValue(ImportExportOption.None, "Output0.Offset", (short)0));
                Assert.Equal(1.002f, s.Device.GetValue(ImportExportOption.None, "Output0.Gain", 0f));
                Assert.Equal((short)3790, s.Device.GetValue(ImportExportOption.None, "Output1.Offset", (short)0));
            }
        }
    
        [Fact]
        public void AttenuatorRowDrivesTheChosenChannel()
        {
            using (Session s = new Session())
            {
                Control page = s.Open<Control>("Attenuators");
                SingleOutputTest row = Get<SingleOutputTest>(page, "singleOutputTest");
                OutputAttenuator first = s.Device.OutputAttenuators[0], second = s.Device.OutputAttenuators[1];
                // The first channel's starting values, before the row is touched.
                Assert.Equal(new object[] { TestSignal.StationaryTone, 1000, 120.0, 0.0, DirectOutputTransducer.Right },
                    new object[] { first.Signal, first.Frequency, first.AttenuatorLevel, first.CalibrationLevel, first.Output });
                Get<CheckBox>(row, "checkBoxToneSwitch").Checked = true;
                Assert.True(first.SoundOn);
                // A row that is sounding is shown in light blue.
                Assert.Equal(Color.LightBlue, row.BackColor);
                Get<CheckBox>(row, "checkBoxPulse").Checked = true;
                Get<CheckBox>(row, "checkBoxExtRange").Checked = true;
                Get<ComboBox>(row, "comboBoxSignal").SelectedItem = TestSignal.PulsedTone;
                Get<ComboBox>(row, "comboBoxFrequency").SelectedItem = 2000;
                Get<ComboBox>(row, "comboBoxDamping").SelectedItem = 60;
                Get<ComboBox>(row, "comboBoxFixed").SelectedItem = 10;
                Get<ComboBox>(row, "comboBoxOutput").SelectedItem = DirectOutputTransducer.Left;
                // Every row control has been written through to the first channel.
                Assert.Equal(new object[] { true, true, TestSignal.PulsedTone, 2000, 60.0, 10.0, DirectOutputTransducer.Left },
                    new object[] { first.Pulse, first.ExtentedRange, first.Signal, first.Frequency, first.AttenuatorLevel, first.CalibrationLevel, first.Output });

                // Choosing the second channel moves the sound and the row's settings to it and
                // silences the first.
                Get<RadioButton>(page, "radioButton2").Checked = true;
                Assert.False(first.SoundOn);
                Assert.True(second.SoundOn);
                Assert.Equal(new object[] { true, 2000, 60.0, DirectOutputTransducer.Left }, new object[] { second.Pulse, second.Frequency, second.AttenuatorLevel, second.Output });
                Get<CheckBox>(row, "checkBoxToneSwitch").Checked = false;
                Assert.False(second.SoundOn);
                // With the sound off, the row goes back to transparent.
                Assert.Equal(Color.Transparent, row.BackColor);
            }
        }

        [Fact]
        public void FileSystemTestsReportTheDevicesResult()
        {
            using (Session s = new Session())
            {
                Control page = s.Open<Control>("USB + Internal flash test");
                // The USB test shows its prompt and then fails here, as no drive image is present.
                Click(page, "buttonUsb_Click");
                // Marking cell 100 stuck makes the flash test fail; clearing the list makes it
                // pass.
                s.Device.StuckFlashCells.Add(100);
                Click(page, "buttonFlash_Click");
                s.Device.StuckFlashCells.Clear();
                Click(page, "buttonFlash_Click");
                Assert.Equal(new[] { "Attach a USB flash drive to the device, then press OK.", "Test failed",
                    "Test failed", "Test succeeded" }, s.Shown);

                // Answering No leaves the data flash as it was, all zeros; answering Yes formats
                // it so every byte reads 0xFF.
                s.Answer = DialogResult.No;
                Click(page, "buttonFormat_Click");
                Assert.All(s.Device.DataFlash, b => Assert.Equal(0, b));
                s.Answer = DialogResult.Yes;
                Click(page, "buttonFormat_Click");
                Assert.All(s.Device.DataFlash, b => Assert.Equal(0xFF, b));
            }
        }

        [Fact]
        public void UsbTestWritesAndReadsBackTheDriveImageBesideTheDevice()
        {
            // The drive image is read from a SimulatedDevices folder beside the hardware assembly.
            string image = Path.Combine(Path.GetDirectoryName(typeof(MarsHardware).Assembly.Location), "SimulatedDevices", "MarsUsbDrive.img");
            // 1000 bytes counting from 0 and wrapping after 255, so a shifted or truncated copy
            // would not match.
            byte[] contents = Enumerable.Range(0, 1000).Select(i => (byte)i).ToArray();
            Directory.CreateDirectory(Path.GetDirectoryName(image));
            File.WriteAllBytes(image, contents);
            try
            {
                using (Session s = new Session())
                {
                    Click(s.Open<Control>("USB + Internal flash test"), "buttonUsb_Click");
                    Assert.Equal(new[] { "Attach a USB flash drive to the device, then press OK.", "Test succeeded" }, s.Shown);
                    // After the test, the image file must hold exactly the bytes it started with.
                    Assert.Equal(contents, File.ReadAllBytes(image));
                }
            }
            finally
            {
                // Deleted in finally so a failed assertion cannot leave an image behind that would
                // make the other USB test pass.
                File.Delete(image);
            }
        }

        [Fact]
        public void RealTimeClockShowsAndSetsTheDeviceClock()
        {
            using (Session s = new Session())
            {
                Control page = s.Open<Control>("Real-time clock");
                Label shown = Get<Label>(page, "labelDeviceTime");
                // The label shows the device time to the minute.
                Assert.Contains(s.Device.DateTime.ToString("yyyy-MM-dd HH:mm"), shown.Text);
                Get<DateTimePicker>(page, "picker").Value = new DateTime(2030, 5, 6, 7, 8, 9);
                Get<Button>(page, "buttonSet").PerformClick();
                // A ten-second window allows for the time between setting and reading the clock.
                Assert.InRange(s.Device.DateTime, new DateTime(2030, 5, 6, 7, 8, 9), new DateTime(2030, 5, 6, 7, 8, 19));
                Assert.Contains("2030-05-06 07:08", shown.Text);
                Get<Button>(page, "buttonSetPc").PerformClick();
                // Setting from the PC puts the device clock within ten seconds of now.
                Assert.InRange(s.Device.DateTime, DateTime.Now.AddSeconds(-10), DateTime.Now.AddSeconds(10));
            }
        }
    }
}
