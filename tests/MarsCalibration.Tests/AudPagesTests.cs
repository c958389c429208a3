/*
 * Drives the calibration tool's audiometer pages the way a user would, by choosing combo box items
 * and clicking buttons on pages opened through the shared Session. Each test checks both what the
 * controls show and what lands on the device interfaces. Standard setup is checked for showing and
 * storing the tone, speech and method choices, and for the rows of its View windows. Transducer
 * setup is checked for asking before a change. Transducer calibration is checked for the sound it
 * plays and for keeping its damping through page switches, hardware write and read, and file save
 * and import.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Audiometer;
using static MarsCalibration.Tests.Session;

namespace MarsCalibration.Tests
{
    // The AUD pages of the AD226 calibration tool, chosen in MainForm as a user does, over the simulated AD226.
    public class AudPagesTests
    {
        /// <summary>
        /// Selects by display text; Single throws when no item, or more than one, has that text, so
        /// a wrong name fails the test at once.
        /// </summary>
        private static void Choose(ComboBox comboBox, string text) =>
            comboBox.SelectedItem = comboBox.Items.Cast<object>().Single(i => i.ToString() == text);

        /// <summary>Clicks a View button of the standard page and returns the rows of the window it shows for the
        /// transducer type (the first one when null), closing the window.</summary>
        private static List<string[]> View(StandardSetup page, string button, string transducer = null)
        {
            var rows = new List<string[]>();
            // A WinForms timer ticks on the UI thread, so it can reach the window only while a
            // message loop runs; it is started before the click because the click does not return
            // until the window it opens is closed.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var window = Application.OpenForms.OfType<StandardWindow>().FirstOrDefault();
                // Ticks that come before the window has opened are skipped, and the timer keeps
                // polling every 100 ms.
                if (window == null)
                {
                    return;
                }
                // Stopped first so a later tick cannot read the window a second time while it is
                // closing.
                timer.Stop();
                if (transducer != null)
                {
                    // The transducer choice is made before reading, so the rows read are those of
                    // the chosen type.
                    Choose(Get<ComboBox>(window, "comboBoxTransducerType"), transducer);
                }
                rows.AddRange(Get<ListView>(window, "listView").Items.Cast<ListViewItem>()
                    .Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text).ToArray()));
                // Closing the window lets the click return, after which the gathered rows are
                // returned and the timer disposed.
                window.Close();
            };
            timer.Start();
            Get<Button>(page, button).PerformClick();
            timer.Dispose();
            return rows;
        }

        [Fact]
        public void StandardSetup_ShowsTheDevicesChoice_StoresANewOne_AndViewsItsValues()
        {
            using (var s = new Session())
            {
                var standard = s.Device.GetInterface<IAudiometerStandard>();
                // Set on the device before the page opens, so the page must show the device's
                // stored choice rather than a default.
                standard.CurrentToneStandard = "IEC";
                var page = s.Open<StandardSetup>("Standard");
                var tone = Get<ComboBox>(page, "comboBoxToneStandard");
                var speech = Get<ComboBox>(page, "comboBoxSpeechStandard");
                var method = Get<ComboBox>(page, "comboBoxMethod");
                Assert.Equal(new[] { "ANSI", "IEC" }, tone.Items.Cast<string>());
                Assert.Equal("IEC", tone.SelectedItem);
                Assert.Equal("ANSI", speech.SelectedItem);
                Assert.Equal("Auto", method.Text);
                Assert.False(Get<Panel>(page, "panelLevel").Visible);
                // Merely showing the stored values does not count as a change.
                Assert.False(s.Changed);

                Choose(speech, "IEC");
                Choose(method, "Manual");
                // Each choice is written to the device interface at once, without a save.
                Assert.Equal("IEC", standard.CurrentSpeechStandard);
                Assert.Equal(LevelMode.Manual, standard.CalibrationMethod);
                Assert.True(s.Changed);

                Assert.Equal(new[] { "Speech 20" }, View(page, "buttonViewSpeechStandard").Select(r => r[0] + " " + r[1]));
                // The DD45 type gives the same single speech row as the default type.
                Assert.Equal(new[] { "Speech 20" }, View(page, "buttonViewSpeechStandard", "DD45").Select(r => r[0] + " " + r[1]));
                Choose(speech, "ANSI");
                // Back on ANSI, the view shows a different speech value, 19.5, in the second
                // column.
                Assert.Equal("19.5", View(page, "buttonViewSpeechStandard")[0][1]);
                var rows = View(page, "buttonViewToneStandard");
                Assert.Equal(33, rows.Count);
                // In this row 127 is 120 plus 7 and -3 is -10 plus 7, the same 7 that turns 60 dB
                // HL into 67.0 dB SPL on the calibration page below.
                Assert.Equal(new[] { "Tone 1000 Hz", "7", "120", "127", "-10", "-3" }, rows.Single(r => r[0] == "Tone 1000 Hz"));
            }
        }

        [Fact]
        public void TransducerSetup_ShowsEachOutputsType_WarnsOnAChange_AndStoresIt()
        {
            using (var s = new Session())
            {
                var page = s.Open<TransducerSetup>("Transducers");
                var combos = page.Controls.OfType<ComboBox>().ToList();
                Assert.Equal(2, combos.Count);
                Assert.Empty(page.Controls.OfType<TextBox>());
                Assert.Equal(new[] { "None", "TDH39 earphone", "DD45 earphone" }, combos[0].Items.Cast<object>().Select(i => i.ToString()));
                // Both outputs start on TDH39; the item list is the same for each, so only the
                // first combo's items are checked.
                Assert.All(combos, c => Assert.Equal("TDH39 earphone", c.Text));
                var setup = s.Device.GetInterface<ICalibrationSetup>();

                // The answer the next question will get; with No, the combo must fall back and the
                // device stay untouched.
                s.Answer = DialogResult.No;
                Choose(combos[0], "DD45 earphone");
                // Exactly one message, the question, was shown.
                Assert.Single(s.Shown);
                Assert.Equal("TDH39 earphone", combos[0].Text);
                Assert.Equal(TransducerType.TDH39, setup.GetTransducerSetup(OutputTransducer.PhoneRight).TransducerType);
                Assert.False(s.Changed);

                s.Answer = DialogResult.Yes;
                Choose(combos[0], "DD45 earphone");
                Assert.Equal(TransducerType.DD45, setup.GetTransducerSetup(OutputTransducer.PhoneRight).TransducerType);
                Assert.True(s.Changed);

                // Removing a transducer applies without a question; the calibration then no longer offers the output.
                Choose(combos[1], "None");
                // Still two messages: choosing None asked nothing.
                Assert.Equal(2, s.Shown.Count);
                Assert.Equal(TransducerType.None, setup.GetTransducerSetup(OutputTransducer.PhoneLeft).TransducerType);
                var calibration = s.Open<TransducerCalibration>("Transducer Calibration");
                // With the left output set to None, only the right phone remains to calibrate.
                Assert.Equal(new[] { "Right phone" }, Get<ComboBox>(calibration, "comboBoxOutput").Items.Cast<object>().Select(i => i.ToString()));
            }
        }

        [Fact]
        public void TransducerCalibration_SetsTheDevicesLevel_KeepsTheValues_AndSavesAndExportsThem()
        {
            using (var s = new Session())
            {
                var device = s.Device;
                var page = s.Open<TransducerCalibration>("Transducer Calibration");
                var output = Get<ComboBox>(page, "comboBoxOutput");
                var signal = Get<ComboBox>(page, "comboBoxSignal");
                var slider = Get<AdjustControl>(page, "adjustControlDamping");
                Assert.False(Get<CheckBox>(page, "checkBoxStandardFrequencies").Visible);
                // Used after every page switch, because leaving the page stops the sound and the
                // slider is then read back for this output and signal.
                void LeftTone1000()
                {
                    s.Open<TransducerCalibration>("Transducer Calibration");
                    Choose(output, "Left phone");
                    Choose(signal, "Tone 1000 Hz");
                }

                LeftTone1000();
                // A decimal comma is replaced so the check holds under any culture.
                Assert.Equal("Calibration level: 60.0 dB HL / 67.0 dB SPL", Get<Label>(page, "labelCalibrationLevel").Text.Replace(',', '.'));
                Assert.Equal(OutputTransducer.PhoneLeft, device.Sound.Output);
                Assert.Equal(1000, device.Sound.Frequency);
                // The device level is the calibration level minus 120 minus the damping slider: 60
                // - 120 - 20 = -80 with the slider at its starting 20.
                Assert.Equal(60 - 120 - 20, device.Sound.Level, 6);

                slider.Value = 23.5;
                Assert.Equal(60 - 120 - 23.5, device.Sound.Level, 6);
                Assert.True(s.Changed);

                s.Open<StandardSetup>("Standard");
                // Opening another page stops the sound, and coming back must show the damping kept
                // from before.
                Assert.Null(device.Sound);
                LeftTone1000();
                Assert.Equal(23.5, slider.Value, 6);

                // Write to hardware, then Read from hardware: the value was stored on the device.
                s.OpenMain();
                Click(s.Main, "buttonWriteHw_Click");
                LeftTone1000();
                // 30 is set but never written, so reading from hardware must bring back the stored
                // 23.5.
                slider.Value = 30;
                s.OpenMain();
                Click(s.Main, "buttonReadHw_Click");
                LeftTone1000();
                Assert.Equal(23.5, slider.Value, 6);

                // Save (export) to a file and Import it back.
                string file = Path.Combine(Path.GetTempPath(), "mars-aud-" + Guid.NewGuid() + ".cal");
                s.OpenMain();
                AnswerFileDialog(file, () => Click(s.Main, "buttonSave_Click"));
                string export = File.ReadAllText(file);
                // The export holds each value as an element with a Key attribute, including the
                // 23.5 damping and the tone standard.
                Assert.Contains("Key=\"Aud.Left.TDH39.1.1000Hz.2\">23.5<", export);
                Assert.Contains("Key=\"Aud.ToneStandard\">ANSI<", export);
                LeftTone1000();
                // 12 is set only on the page, so the import must overwrite it with the file's
                // 23.5.
                slider.Value = 12;
                s.OpenMain();
                AnswerFileDialog(file, () => Click(s.Main, "buttonImport_Click"));
                File.Delete(file);
                LeftTone1000();
                Assert.Equal(23.5, slider.Value, 6);
            }
        }
    }
}
