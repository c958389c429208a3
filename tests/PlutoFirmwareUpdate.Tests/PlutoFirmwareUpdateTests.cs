/*
 * Tests the firmware updater's manual and automatic forms against simulated units, using
 * reflection to reach private controls and handlers instead of clicking. Each test reloads the
 * simulated units and redirects message boxes into a list, so assertions can compare the exact
 * text and order of every message shown. Manual tests select a unit and call the update handler
 * directly. Automatic tests pump the form's message loop and answer each yes/no prompt while the
 * worker thread waits. The last test runs the program in a separate process and checks its output
 * lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZALNERO.Common.UsbCommunication;
using ZALNERO.Pluto.Common.FirmwareUpdate;

namespace PlutoFirmwareUpdate.Tests
{
    // The jobs of the Pluto firmware updater, driven through its forms over the simulated Pluto units
    // (608001 with 2.03, 608002 with 2.05, 608003 an old unit that counts as 1.01; the embedded image is 2.05).
    public class PlutoFirmwareUpdateTests : IDisposable
    {
        /// <summary>
        /// Holds "caption: text" for each message box in the order shown; the handler locks it
        /// because messages may arrive from a thread other than the test's.
        /// </summary>
        private readonly List<string> shown = new List<string>();
        /// <summary>
        /// GetTempFileName creates the empty file right away; WriteImage overwrites it and Dispose
        /// deletes it.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public PlutoFirmwareUpdateTests()
        {
            // NoDevice is static and some tests set it to true, so each test resets it and reloads
            // the units before doing anything else.
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            ZALNERO.Common.UI.MessageBox.Handler = (text, caption, buttons, icon) =>
            {
                lock (shown)
                    shown.Add(caption + ": " + text);
                // Answering OK to every box means no dialog can block a test.
                return DialogResult.OK;
            };
        }

        public void Dispose()
        {
            ZALNERO.Common.UI.MessageBox.Handler = null;
            File.Delete(file);
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelled field fails here with a
        /// NullReferenceException.
        /// </summary>
        private static T Get<T>(object form, string name) =>
            (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        /// <summary>
        /// Exceptions thrown inside the invoked method arrive wrapped in a
        /// TargetInvocationException.
        /// </summary>
        private static void Call(object form, string method, params object[] args) =>
            form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        /// <summary>
        /// Single throws unless exactly one simulated unit has the serial.
        /// </summary>
        private static PlutoDevice Unit(long serial) => SimulatedDevice.Devices.OfType<PlutoDevice>().Single(d => d.Serial == serial);

        /// <summary>
        /// GetItemText returns each item as the combo box displays it, not the item object itself.
        /// </summary>
        private static string[] Listed(ComboBox combo) => combo.Items.Cast<object>().Select(combo.GetItemText).ToArray();

        /// <summary>A firmware file of the given version, as PlutoCodeUpgrade reads it.</summary>
        private byte[] WriteImage(byte major, byte minor)
        {
            // The version is read from bytes 1282 and 1283, so (3, 7) is shown as "3.07" and (1,
            // 9) as "1.09".
            var image = new byte[1400];
            image[1280] = 0xAA;
            image[1281] = 0x55;
            image[1282] = major;
            image[1283] = minor;
            image[7] = 7;
            File.WriteAllBytes(file, image);
            return image;
        }

        /// <summary>
        /// The text, spelling included, must match the program's message exactly.
        /// </summary>
        private const string Succeeded = "Upgrade Succeded: Firmware upgrade succeded, please disconnect or turn off hardware.";

        [Fact]
        public void MainForm_ListsUnitsWithVersions_AndUpdatesTheChosenUnitWithTheChosenFile()
        {
            var image = WriteImage(3, 7);
            using (var form = new MainForm())
            {
                var combo = Get<ComboBox>(form, "comboBoxHardware");
                Assert.Equal(new[] { "Pluto, 608001, Version: 2.03", "Pluto, 608002, Version: 2.05", "Pluto, 608003, Version: 1.01" }, Listed(combo));
                Assert.Equal("Embedded firmware, Version: 2.05", Get<Label>(form, "labelFirmware").Text);

                Call(form, "LoadFile", file);
                combo.SelectedIndex = 2;
                // Once a file is loaded, the label shows the file's name and version instead of
                // the embedded image.
                Assert.Equal(Path.GetFileName(file) + ", Version: 3.07", Get<Label>(form, "labelFirmware").Text);
                Call(form, "buttonUpdate_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { Succeeded }, shown);
                // Only the selected unit receives the file's bytes, and its entry in the list is
                // refreshed with the new version.
                Assert.Equal(image, Unit(608003).Image);
                Assert.Null(Unit(608001).Image);
                Assert.Equal("Pluto, 608003, Version: 3.07", Listed(combo)[2]);
            }
        }

        [Fact]
        public void MainForm_ReportsFailure_WhenTheUnitIsGoneBeforeTheUpdate()
        {
            using (var form = new MainForm())
            {
                // The units vanish after the form has listed them; on failure the form empties its
                // list and disables the button.
                SimulatedDevice.NoDevice = true;
                Call(form, "buttonUpdate_Click", null, EventArgs.Empty);

                Assert.Equal(new[] { "Upgrade Failed: Firmware upgrade failed. Please restart the application and try again.\nDo not turn off or disconnect the hardware." }, shown);
                Assert.Empty(Get<ComboBox>(form, "comboBoxHardware").Items);
                Assert.False(Get<Button>(form, "buttonUpdate").Enabled);
            }
        }

        /// <summary>Shows the form and answers each prompt with the next answer; returns the prompts. Fails if
        /// the form does not close by itself.</summary>
        private static List<string> RunAutoForm(AutoForm form, params bool[] answers)
        {
            var prompts = new List<string>();
            // The worker thread already exists once the constructor has run, which the no-unit
            // test relies on.
            var thread = Get<Thread>(form, "updateThread");
            form.Show();
            var end = DateTime.UtcNow.AddSeconds(20);
            while (!form.IsDisposed && DateTime.UtcNow < end)
            {
                Application.DoEvents();
                // A prompt counts only when Yes is visible and the worker is blocked waiting for
                // the answer. Answers are indexed by prompt count, so an extra prompt throws.
                if (Get<Button>(form, "buttonYes").Visible && thread.ThreadState == System.Threading.ThreadState.WaitSleepJoin)
                {
                    prompts.Add(Get<Label>(form, "labelMessage").Text);
                    Call(form, answers[prompts.Count - 1] ? "buttonYes_Click" : "buttonNo_Click", null, EventArgs.Empty);
                    // Each answer is followed by another message (each prompt names its unit).
                    while (Get<Label>(form, "labelMessage").Text == prompts.Last() && DateTime.UtcNow < end)
                        Application.DoEvents();
                }
                // Keeps the loop from spinning between DoEvents calls.
                Thread.Sleep(10);
            }
            Assert.True(form.IsDisposed, "The form did not close.");
            return prompts;
        }

        [Fact]
        public void Auto_OffersOnlyOlderUnits_YesUpdatesAndNoSkips_ThenCloses()
        {
            // Uses the embedded 2.05 image: 608002 is already at 2.05 and is never offered. The
            // answers are Yes for 608001 and No for 608003.
            var prompts = RunAutoForm(new AutoForm(null, false), true, false);

            Assert.Equal(new[]
            {
                "New firmware found for Pluto, 608001, Version: 2.05. Do you want to update now?",
                "New firmware found for Pluto, 608003, Version: 2.05. Do you want to update now?",
            }, prompts);
            Assert.Equal(new[] { Succeeded }, shown);
            Assert.Equal(ZALNERO.Pluto.Common.FirmwareUpdate.Properties.Resources.AS608v2, Unit(608001).Image);
            Assert.Null(Unit(608003).Image);
        }

        [Fact]
        public void Auto_WithNoUnit_ClosesByItself_EvenWhenTheSearchEndsBeforeTheFormIsShown()
        {
            SimulatedDevice.NoDevice = true;
            var form = new AutoForm(null, false);
            // Joining here makes the search finish before Show, which covers a form whose work has
            // ended before it is displayed.
            Get<Thread>(form, "updateThread").Join();
            Assert.Empty(RunAutoForm(form));
            Assert.Empty(shown);
        }

        [Fact]
        public void FirmwareFile_OffersEveryUnit_AndWritesTheFilesImage()
        {
            var image = WriteImage(1, 9);
            // Given a file and true, every unit is offered even though 1.09 is older than all of
            // them. The answers No, Yes, No update only 608002.
            var prompts = RunAutoForm(new AutoForm(file, true), false, true, false);

            Assert.Equal(new[] { 608001, 608002, 608003 }.Select(s => $"New firmware found for Pluto, {s}, Version: 1.09. Do you want to update now?"), prompts);
            Assert.Equal(new[] { Succeeded }, shown);
            Assert.Equal(image, Unit(608002).Image);
        }
    
        [Fact]
        public void UnknownArgument_IsReported_AndStartupGoesOnWithTheOthers()
        {
            // PlutoStart runs the program's Main with these arguments and closes each window it opens.
            var start = new ProcessStartInfo("mono", "PlutoStart.exe bogus /auto")
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(PlutoFirmwareUpdateTests).Assembly.Location),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(start))
            {
                // Output is read asynchronously before waiting, so a full pipe cannot stall the
                // child process.
                var output = process.StandardOutput.ReadToEndAsync();
                Assert.True(process.WaitForExit(60000), "The program did not end.");
                // The unknown first argument produces one message, and /auto still opens AutoForm
                // afterwards.
                Assert.Equal(new[] { "MessageBox: Invalid command line options on parameter 1", "AutoForm" },
                    output.Result.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()));
            }
        }
    }
}
