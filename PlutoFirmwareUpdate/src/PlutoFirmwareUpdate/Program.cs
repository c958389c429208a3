/*
 * Starts the firmware updater and chooses its window from the command line. The /auto switch, or
 * any argument that names an existing file, opens the automatic form; with no arguments the
 * interactive main form opens. A file argument makes the automatic form use that file instead of
 * the embedded image.
 */
using System;
using System.Windows.Forms;
using ZALNERO.Pluto.Common.FirmwareUpdate;
using System.IO;

namespace PlutoFirmwareUpdate
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // See if we are trying to auto update
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            string firmware = null;
            // force stays true unless /auto appears, in any position, so "file.bin /auto" and
            // "/auto file.bin" both end with force false and only newer firmware is offered.
            bool auto = false, force = true;
            for (int i = 1; i < commandLineArgs.Length; ++i)
            {
                if (commandLineArgs[i].ToLower() == "/auto")
                {
                    auto = true;
                    force = false;
                }
                else if (File.Exists(commandLineArgs[i]))
                {
                    firmware = commandLineArgs[i];
                    auto = true;
                }
                else
                {
                    // An unknown argument only shows a message; parsing goes on and the remaining
                    // arguments still count.
                    MessageBox.Show("Invalid command line options on parameter " + i);
                }
            }
            if (auto)
                Application.Run(new AutoForm(firmware, force));
            else
                Application.Run(new MainForm());
        }
    }
}
