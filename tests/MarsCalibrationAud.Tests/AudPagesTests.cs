using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Audiometer;
using ZALNERO.Mars.CalibrationAD226;
using ZALNERO.Mars.Hardware;

namespace MarsCalibrationAud.Tests
{
    // The AUD pages of the AD226 calibration tool, chosen in MainForm as a user does, over the simulated AD226.
    public class AudPagesTests : IDisposable
    {
        private readonly List<string> shown = new List<string>();
        private readonly MainForm form = new MainForm();
        private DialogResult answer = DialogResult.OK;

        public AudPagesTests()
        {
            ZALNERO.Common.UI.MessageBox.Handler = (text, caption, buttons, icon) =>
            {
                shown.Add(text);
                return answer;
            };
            form.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            answer = DialogResult.No;
            form.Close();
            form.Dispose();
        }

        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        private IGeneralHardware Hardware => Field<IGeneralHardware>(form, "hardware");

        private T Open<T>() where T : ICalibrationControl
        {
            var pages = Field<Dictionary<ICalibrationControl, RadioButton>>(form, "calibrationControls");
            var page = pages.Keys.OfType<T>().Single();
            pages[page].Checked = true;
            return page;
        }

        private static void Choose(ComboBox comboBox, string text) =>
            comboBox.SelectedItem = comboBox.Items.Cast<object>().Single(i => i.ToString() == text);

        [Fact]
        public void StandardSetup_ShowsTheDevicesChoice_StoresANewOne_AndViewsItsValues()
        {
            var standard = Hardware.GetInterface<IAudiometerStandard>();
            standard.CurrentToneStandard = "IEC";
            var page = Open<StandardSetup>();
            var tone = Field<ComboBox>(page, "comboBoxToneStandard");
            var speech = Field<ComboBox>(page, "comboBoxSpeechStandard");
            var method = Field<ComboBox>(page, "comboBoxMethod");
            Assert.Equal(new[] { "ANSI", "IEC" }, tone.Items.Cast<string>());
            Assert.Equal("IEC", tone.SelectedItem);
            Assert.Equal("ANSI", speech.SelectedItem);
            Assert.Equal("Auto", method.Text);
            Assert.False(Field<Panel>(page, "panelLevel").Visible);
            Assert.DoesNotContain("*", form.Text);

            Choose(speech, "IEC");
            Choose(method, "Manual");
            Assert.Equal("IEC", standard.CurrentSpeechStandard);
            Assert.Equal(LevelMode.Manual, standard.CalibrationMethod);
            Assert.EndsWith("*", form.Text);

            var setup = Hardware.GetInterface<ICalibrationSetup>();
            using (var window = new StandardWindow(setup.GetSupportedTransducerTypes(OutputTransducer.Right), standard, false))
            {
                var rows = Field<ListView>(window, "listView").Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text);
                Assert.Equal(new[] { "Speech 20" }, rows);
                Choose(Field<ComboBox>(window, "comboBoxTransducerType"), "DD45");
                Assert.Equal(new[] { "Speech 20" }, rows);
            }
            standard.CurrentSpeechStandard = "ANSI";
            using (var window = new StandardWindow(setup.GetSupportedTransducerTypes(OutputTransducer.Right), standard, false))
            {
                Assert.Equal("19.5", Field<ListView>(window, "listView").Items[0].SubItems[1].Text);
            }
            using (var window = new StandardWindow(setup.GetSupportedTransducerTypes(OutputTransducer.Right), standard, true))
            {
                var rows = Field<ListView>(window, "listView").Items.Cast<ListViewItem>().ToList();
                Assert.Equal(33, rows.Count);
                Assert.Equal(new[] { "Tone 1000 Hz", "7", "120", "127", "-10", "-3" },
                    rows.Single(r => r.Text == "Tone 1000 Hz").SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            }
        }

        [Fact]
        public void TransducerSetup_ShowsEachOutputsType_WarnsOnAChange_AndStoresIt()
        {
            var page = Open<TransducerSetup>();
            var combos = page.Controls.OfType<ComboBox>().ToList();
            Assert.Equal(2, combos.Count);
            Assert.Empty(page.Controls.OfType<TextBox>());
            Assert.Equal(new[] { "None", "TDH39 earphone", "DD45 earphone" }, combos[0].Items.Cast<object>().Select(i => i.ToString()));
            Assert.All(combos, c => Assert.Equal("TDH39 earphone", c.Text));
            var setup = Hardware.GetInterface<ICalibrationSetup>();

            answer = DialogResult.No;
            Choose(combos[0], "DD45 earphone");
            Assert.Single(shown);
            Assert.Equal("TDH39 earphone", combos[0].Text);
            Assert.Equal(TransducerType.TDH39, setup.GetTransducerSetup(OutputTransducer.PhoneRight).TransducerType);
            Assert.DoesNotContain("*", form.Text);

            answer = DialogResult.Yes;
            Choose(combos[0], "DD45 earphone");
            Assert.Equal(TransducerType.DD45, setup.GetTransducerSetup(OutputTransducer.PhoneRight).TransducerType);
            Assert.EndsWith("*", form.Text);

            // Removing a transducer applies without a question; the calibration then no longer offers the output.
            Choose(combos[1], "None");
            Assert.Equal(2, shown.Count);
            Assert.Equal(TransducerType.None, setup.GetTransducerSetup(OutputTransducer.PhoneLeft).TransducerType);
            var calibration = Open<TransducerCalibration>();
            Assert.Equal(new[] { "Right phone" }, Field<ComboBox>(calibration, "comboBoxOutput").Items.Cast<object>().Select(i => i.ToString()));
        }

        [Fact]
        public void TransducerCalibration_SetsTheDevicesLevel_KeepsTheValues_AndSavesAndExportsThem()
        {
            var device = (MarsHardware)Hardware;
            var page = Open<TransducerCalibration>();
            var output = Field<ComboBox>(page, "comboBoxOutput");
            var signal = Field<ComboBox>(page, "comboBoxSignal");
            var slider = Field<AdjustControl>(page, "adjustControlDamping");
            Assert.False(Field<CheckBox>(page, "checkBoxStandardFrequencies").Visible);
            Choose(output, "Left phone");
            Choose(signal, "Tone 1000 Hz");
            Assert.Equal("Calibration level: 60.0 dB HL / 67.0 dB SPL", Field<Label>(page, "labelCalibrationLevel").Text.Replace(',', '.'));
            Assert.Equal(OutputTransducer.PhoneLeft, device.Sound.Output);
            Assert.Equal(1000, device.Sound.Frequency);
            Assert.Equal(60 - 120 - 20, device.Sound.Level, 6);

            slider.Value = 23.5;
            Assert.Equal(60 - 120 - 23.5, device.Sound.Level, 6);
            Assert.EndsWith("*", form.Text);

            Open<StandardSetup>();
            Assert.Null(device.Sound);
            Open<TransducerCalibration>();
            Choose(output, "Left phone");
            Choose(signal, "Tone 1000 Hz");
            Assert.Equal(23.5, slider.Value, 6);

            // Write to hardware, then Read from hardware: the value was stored on the device.
            var main = Field<MainControl>(form, "mainControl");
            typeof(MainControl).GetMethod("buttonWriteHw_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, null });
            slider.Value = 30;
            Hardware.GetInterface<ICalibrationManager>().Reload();
            Choose(signal, "Tone 2000 Hz");
            Choose(signal, "Tone 1000 Hz");
            Assert.Equal(23.5, slider.Value, 6);

            var manager = Hardware.GetInterface<ICalibrationManager>();
            var export = manager.Export(ImportExportOption.All);
            Assert.Contains("Key=\"Aud.Left.TDH39.1.1000Hz.0\">23.5<", export.OuterXml);
            Assert.Contains("Key=\"Aud.ToneStandard\">ANSI<", export.OuterXml);
            slider.Value = 12;
            manager.Import(export.DocumentElement, ImportExportOption.AudHeadset1 | ImportExportOption.AudHeadset2);
            Choose(signal, "Tone 2000 Hz");
            Choose(signal, "Tone 1000 Hz");
            Assert.Equal(23.5, slider.Value, 6);
        }
    }
}
