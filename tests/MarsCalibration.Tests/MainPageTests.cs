/*
 * Checks the calibration tool's main page against a simulated device. It covers what the page
 * shows on start and which actions it offers without a device. It also follows how the next
 * calibration date and other values travel between page, device and file. Each test opens its own
 * Session and reaches controls and click handlers by name. Shown collects the messages the tool
 * displays, and Changed tracks unsaved edits, which write, read, save and import each set or
 * clear.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.UI.CalibrationUi.Properties;
using ZALNERO.Mars.Hardware;
using static MarsCalibration.Tests.Session;

namespace MarsCalibration.Tests
{
    public class MainPageTests
    {
        /// <summary>
        /// Setting the picker counts as an edit, so callers can expect Changed to be true
        /// afterwards.
        /// </summary>
        static void SetNextDate(Session s, DateTime date)
        {
            Get<DateTimePicker>(s.Main, "dateTimePickerNextCalibrationDate").Value = date;
        }

        [Fact]
        public void StartConnectsAndShowsTheDevice()
        {
            using (Session s = new Session())
            {
                Assert.True(s.Device.Connected);
                Assert.Equal("AD226 Calibration", s.Form.Text);
                Assert.Same(s.Main, Get<Control>(s.Form, "groupBoxActive").Controls[0]);
                Assert.Equal("Hardware version: 2.1 (AD226)", Get<Label>(s.Main, "labelHardwareVersion").Text);
                // The firmware date is formatted with the current culture's long date pattern, so
                // the expected text is built the same way.
                Assert.Equal("Firmware version: 1.12 (" + new DateTime(2015, 7, 8).ToLongDateString() + ")",
                    Get<Label>(s.Main, "labelFirmwareVersion").Text);
                Assert.Equal("Last calibration: " + s.Device.LastCalibrationDate.ToLongDateString(), Get<Label>(s.Main, "labelLastCalibrationDate").Text);
                Assert.Equal(s.Device.NextCalibrationDate, Get<DateTimePicker>(s.Main, "dateTimePickerNextCalibrationDate").Value);
                Assert.True(Get<Button>(s.Main, "buttonWriteHw").Enabled);
            }
        }

        [Fact]
        public void WithoutDeviceOnlyMainAndConnectAreOffered()
        {
            using (Session s = new Session())
            {
                // Marking the device absent is only noticed once pending messages run, hence
                // DoEvents before the checks.
                s.Device.Present = false;
                Application.DoEvents();
                Assert.False(Get<Button>(s.Main, "buttonReadHw").Enabled);
                Assert.True(Get<Button>(s.Main, "buttonConnect").Enabled);
                // Opening another page without a device leaves Main as the active page.
                s.Open<object>("Output");
                Assert.Same(s.Main, Get<Control>(s.Form, "groupBoxActive").Controls[0]);
                s.Device.Present = true;
                // With the device back, Connect must enable the hardware buttons again.
                Click(s.Main, "buttonConnect_Click");
                Assert.True(Get<Button>(s.Main, "buttonReadHw").Enabled);
            }
        }

        [Fact]
        public void WriteThenReadGivesBackWhatWasWritten()
        {
            using (Session s = new Session())
            {
                DateTime written = new DateTime(2027, 3, 4, 5, 6, 7);
                SetNextDate(s, written);
                Assert.True(s.Changed);
                Click(s.Main, "buttonWriteHw_Click");
                // Writing clears Changed, so written values count as saved.
                Assert.False(s.Changed);
                SetNextDate(s, new DateTime(2028, 1, 1));
                // Reading replaces the later, unwritten date with the written one and leaves
                // nothing marked as changed.
                Click(s.Main, "buttonReadHw_Click");
                Assert.False(s.Changed);
                Assert.Equal(written, Get<DateTimePicker>(s.Main, "dateTimePickerNextCalibrationDate").Value);
                // One success message per action, in the order of the actions.
                Assert.Equal(new[] { Resources.ValuesWrittenSuccessfully, Resources.ValuesReadSuccessfully }, s.Shown);
            }
        }

        [Fact]
        public void NextCalibrationDateIsStoredBySave()
        {
            using (Session s = new Session())
            {
                DateTime next = new DateTime(2027, 9, 1);
                SetNextDate(s, next);
                Assert.True(s.Changed);
                Click(s.Form, "buttonSave_Click");
                Assert.False(s.Changed);
                // Changing the date in memory and reloading shows the save reached the device's
                // storage, not just its in-memory value.
                s.Device.NextCalibrationDate = new DateTime(2029, 1, 1);
                s.Device.Reload();
                Assert.Equal(next, s.Device.NextCalibrationDate);
                // Save also stamps today as the last calibration date.
                Assert.Equal(DateTime.Today, s.Device.LastCalibrationDate.Date);

                // The unit is unplugged while the saved message shows, with Main deactivated for the save.
                ZALNERO.Common.UI.MessageBox.Handler = (text, caption, buttons, icon) =>
                {
                    s.Device.Present = false;
                    return DialogResult.OK;
                };
                Click(s.Form, "buttonSave_Click");
                Assert.False(Get<Button>(s.Main, "buttonReadHw").Enabled);
            }
        }

        [Fact]
        public void ExportedFileImportsToTheSameValues()
        {
            string file = Path.Combine(Path.GetTempPath(), "mars-" + Guid.NewGuid() + ".cal");
            string other = Path.ChangeExtension(file, ".txt");
            using (Session s = new Session())
            {
                // Two values, one of them negative and fractional, are exported, zeroed and
                // imported back.
                s.Device.SetValue(ImportExportOption.AudHeadset1, "Aud.Right.TDH39.1.1000Hz.0", 12.5);
                s.Device.SetValue(ImportExportOption.AudHeadset1, "Aud.Left.TDH39.1.500Hz.0", -3.25);
                AnswerFileDialog(file, () => Click(s.Main, "buttonSave_Click"));
                s.Device.SetValue(ImportExportOption.AudHeadset1, "Aud.Right.TDH39.1.1000Hz.0", 0.0);
                s.Device.SetValue(ImportExportOption.AudHeadset1, "Aud.Left.TDH39.1.500Hz.0", 0.0);
                AnswerFileDialog(file, () => Click(s.Main, "buttonImport_Click"));
                Assert.Equal(12.5, s.Device.GetValue(ImportExportOption.AudHeadset1, "Aud.Right.TDH39.1.1000Hz.0", 0.0));
                Assert.Equal(-3.25, s.Device.GetValue(ImportExportOption.AudHeadset1, "Aud.Left.TDH39.1.500Hz.0", 0.0));
                // An import counts as an unsaved change.
                Assert.True(s.Changed);

                File.WriteAllText(other, "<NotACalibration/>");
                AnswerFileDialog(other, () => Click(s.Main, "buttonImport_Click"));
                // A well-formed file that is not a calibration is rejected, with the
                // invalid-format message as the last one shown.
                Assert.Equal(Resources.InvalidFileFormat, s.Shown[s.Shown.Count - 1]);
            }
            // Both files are deleted only after the session is disposed.
            File.Delete(file);
            File.Delete(other);
        }

        [Fact]
        public void AFileWithAWrongPartChangesNothing()
        {
            string file = Path.Combine(Path.GetTempPath(), "mars-" + Guid.NewGuid() + ".cal");
            // Valid on its own, as the last import shows; each wrong part below is appended after
            // it in the same set.
            string good = "<Value Key='Aud.Left.TransducerType'>DD45</Value><Value Key='Aud.Left.DD45.1.1000Hz.0'>21</Value>";
            using (Session s = new Session())
            {
                string before = s.Device.Export(ImportExportOption.All).OuterXml;
                // Wrong parts: a set with an unknown name, an unknown transducer type, a
                // non-numeric level and an unknown key.
                foreach (string wrong in new[] { "</Set><Set Name='Foo'>", "<Value Key='Aud.Right.TransducerType'>Foo</Value>",
                             "<Value Key='Aud.Right.TDH39.1.1000Hz.0'>loud</Value>", "<Value Key='Aud.Right.Volume'>3</Value>" })
                {
                    File.WriteAllText(file, "<MarsCalibration><Set Name='AudHeadset1'>" + good + wrong + "</Set></MarsCalibration>");
                    AnswerFileDialog(file, () => Click(s.Main, "buttonImport_Click"));
                    Assert.Equal(Resources.InvalidFileFormat, s.Shown[s.Shown.Count - 1]);
                    Assert.False(s.Changed);
                    // The full export is unchanged, so the good values in the same file were not
                    // applied either: an import applies all or nothing.
                    Assert.Equal(before, s.Device.Export(ImportExportOption.All).OuterXml);
                }
                File.WriteAllText(file, "<MarsCalibration><Set Name='AudHeadset1'>" + good + "</Set></MarsCalibration>");
                AnswerFileDialog(file, () => Click(s.Main, "buttonImport_Click"));
                Assert.True(s.Changed);
                // The defaults passed to GetValue differ from the expected values, so these checks
                // prove the file's values were stored.
                Assert.Equal("DD45", s.Device.GetValue(ImportExportOption.AudHeadset1, "Aud.Left.TransducerType", ""));
                Assert.Equal(21.0, s.Device.GetValue(ImportExportOption.AudHeadset1, "Aud.Left.DD45.1.1000Hz.0", 20.0));
            }
            File.Delete(file);
        }
    }
}
