/*
 * Runs the firmware upgrade window for one USB product id: it finds matching devices, shows the
 * running and file MCU versions, and sends the firmware on a background thread. Create must set
 * the static firmware image before building the window, because the constructor already loads it
 * into a probe device to fill the version labels. Picking a device sets CurrentHardware only if
 * the device is detected and the image loads into it, and both sending and auto mode act only on
 * CurrentHardware. While a send runs, the main panel is disabled, which also blocks closing, and
 * UpdateDone re-enables it on the UI thread before any automatic close.
 */
using SELDAVEX.Common.UI;
using SELDAVEX.Common.UI.Contracts;
using SELDAVEX.Common.UI.Resources;
using ZALNERO.Common.CommonTools.ExceptionTools;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.FirmwareUpdate.Interfaces;
using ZALNERO.Common.FirmwareUpdate.Jalbetor;
using ZALNERO.Common.StandardCommunication;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Common.Extensions;
using Resources = Seldavex.Jalbetor.JalbetorFirmwareUpgrade.Properties.Resources;

namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade
{
    public partial class UpgradeWindow
    {
        /// <summary>
        /// USB product id used to find devices, name the product and derive the DFU ids.
        /// </summary>
        private readonly int pid;
        private readonly IDialogManager dialogManager;

        /// <summary>
        /// Null whenever no device has passed the checks in the selection handler; sending is
        /// skipped then.
        /// </summary>
        public JalbetorHardware CurrentHardware { get; private set; }

        public UpgradeWindow(int pid)
        {
            this.pid = pid;
            UiHelper.SetCultureInfo();
            this.DataContext = this;
            this.InitializeComponent();
            dialogManager = DialogManager.Instance(this);

            // A probe object built from the pid alone supplies the product name and lets the file
            // version show before any device is chosen.
            var jalbetor = new JalbetorHardware(0, pid);
            Title = jalbetor.ProductName + "  firmware upgrade";

            FindFileVersions(jalbetor);

            // Runs detection at once, so a single found device is selected automatically.
            this.buttonDetect_Click(null, null);
        }

        /// <summary>
        /// Set from the command line by Create: AutoUpdate suppresses dialogs and closes the window
        /// after sending, Output receives a timestamped log, and SetVipPid makes a successful send
        /// also set the DFU vendor and product ids.
        /// </summary>
        public bool AutoUpdate { get; set; }
        public StreamWriter Output { get; set; }
        public bool SetVipPid { get; set; }

        public static Window Create(byte[] hexFile, int pid, string[] args)
        {
            FirmwareReader.McuFirmware = hexFile;
            var window = new UpgradeWindow(pid);
            // Options are matched case-insensitively, unknown ones are ignored, and "-o" without a
            // file name after it is dropped.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i].ToLower())
                {
                    case "-a":
                    case "-auto":
                        window.AutoUpdate = true;
                        break;

                    case "-o":
                    case "-output":
                        if (i + 1 >= args.Length)
                        {
                            continue;
                        }

                        // Consumes the next argument as the log file, which is created or
                        // overwritten.
                        var filename = args[++i];
                        window.Output = File.CreateText(filename);
                        break;

                    case "-p":
                    case "-program":
                        window.SetVipPid = true;
                        break;
                }
            }

            // Auto mode needs CurrentHardware to be set by the time construction ends; otherwise
            // the log gets one line and null is returned instead of a window.
            if (window.AutoUpdate)
            {
                if (window.CurrentHardware == null)
                {
                    window.Output?.WriteLine("No Device Found");
                    window.Output?.Close();
                    return null;
                }

                // Starts the send before Create returns; its result reaches the log through
                // UpdateDone.
                window.buttonSend_Click(null, null);
            }

            return window;
        }

        private void buttonDetect_Click(object sender, RoutedEventArgs e)
        {
            // Clearing and refilling runs again after every send, so the list shows the devices
            // present at that moment.
            comboBoxHardware.Items.Clear();
            foreach (IHardware hardware in JalbetorHardware.FindDevices(pid, true))
            {
                comboBoxHardware.Items.Add(hardware);
            }

            // A device is preselected only when it is the only match; with several, the user must
            // choose.
            if (comboBoxHardware.Items.Count == 1)
            {
                comboBoxHardware.SelectedIndex = 0;
            }
        }

        void comboBoxHardware_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, which falls into the reset branch
            // below.
            CurrentHardware = (JalbetorHardware)comboBoxHardware.SelectedItem;
            if (CurrentHardware == null || !CurrentHardware.Detected)
            {
                // A unit the checks reject is not kept, so auto mode does not send to it.
                CurrentHardware = null;
                buttonSend.IsEnabled = false;
                labelFirmwareVersion.Content = "";
                return;
            }

            buttonSend.IsEnabled = true;

            // The load check can still turn sending off: it fails when no firmware image is set.
            if (!FirmwareUpgrader.CheckFirmwareVersion(CurrentHardware))
            {
                CurrentHardware = null;
                buttonSend.IsEnabled = false;
                labelFirmwareVersion.Content = "";
                return;
            }

            // Loads the image again and refreshes both version labels for the chosen device.
            FindFileVersions(CurrentHardware);
        }

        private void FindFileVersions(JalbetorHardware hardware)
        {
            // The result is ignored because the call matters for its side effect: it loads the
            // image into the device's McuUpgrade, so the file version label below reads the loaded
            // image.
            FirmwareUpgrader.CheckFirmwareVersion(hardware);

            // read firmware versions
            labelFirmwareVersion.Content = hardware.GetVersion(upgrade => upgrade.HardwareFirmwareVersion);
            labelFileMcuVersion.Content = hardware.McuUpgrade.GetVersion(upgrade => upgrade.FileFirmwareVersion);
        }

        private void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        internal void buttonSend_Click(object sender, RoutedEventArgs e)
        {
            if (CurrentHardware == null)
                return;

            // Warns when the file is not newer, for example file 2.1 on a device at 2.1 or 2.3; a
            // null file version skips the warning.
            var version = CurrentHardware.FileFirmwareVersion;
            if (version != null && version <= CurrentHardware.HardwareFirmwareVersion)
            {
                // Any answer but OK aborts the send.
                if (MessageBoxResult.OK != MessageBoxShow(Properties.Resources.OlderFirmwareWarning, DialogButtons.OkCancel))
                {
                    return;
                }
            }

            try
            {
                splashOverlay.Visibility = Visibility.Visible;
                taskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
                // Disabling the panel blocks new clicks and, through OnClosing, stops the window
                // from closing until UpdateDone re-enables it.
                mainPanel.IsEnabled = false;
                // Send runs on its own thread so the UI stays responsive, and all UI work from
                // that thread goes through the dispatcher.
                var thread = new Thread(() =>
                {
                    bool firmwareUpdated = false;
                    try
                    {
                        CurrentHardware.ProgressChanged += OnProgressChanged;
                        CurrentHardware.Send();
                        // Set right after Send, so a later failure in the DFU id step is reported
                        // as that failure and not as a failed upgrade.
                        firmwareUpdated = true;
                        if (SetVipPid)
                        {
                            CurrentHardware.SetDfuVidAndPid(pid);
                        }

                        CurrentHardware.ProgressChanged -= OnProgressChanged;
                        UpdateDone(null, true);
                    }
                    catch (Exception ex)
                    {
                        UpdateDone(ex, firmwareUpdated);
                    }
                });

                thread.Start();
            }
            catch (DeviceNotFoundException)
            {
                // These handlers see only failures raised on the UI thread while the thread is
                // being started; errors inside the thread go to UpdateDone.
                MessageBoxShow(Properties.Resources.DeviceNoConnected, DialogButtons.Ok, DialogIcon.Warning);
                // Detection is rerun so the list drops a device that has gone.
                buttonDetect_Click(null, null);
            }
            catch (Exception ex)
            {
                ExceptionHelper.DumpException(ex);
                MessageBoxShow(Properties.Resources.FirmwareUpgradeFailedLong, DialogButtons.Ok, DialogIcon.Warning);
                buttonDetect_Click(null, null);
            }
        }

        private void UpdateDone(Exception exception, bool firmwareUpdated)
        {
            // Called from the worker thread, so everything is queued onto the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (firmwareUpdated)
                {
                    // Logged whenever Send finished, even if the DFU id step then failed.
                    Output?.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: Firmware update sucess (v: {CurrentHardware.McuUpgrade.FileFirmwareVersion})");
                }

                if (exception != null)
                {
                    // No update happened here, because the exception came from Send itself.
                    if (!firmwareUpdated)
                    {
                        Output?.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: Firmware update failed: {exception.Message}");
                        if (!AutoUpdate)
                        {
                            MessageBoxShow(Properties.Resources.FirmwareUpgradeFailedLong, DialogButtons.Ok, DialogIcon.Warning);
                        }
                    }
                    else
                    {
                        // After a good send, this message from the DFU id step is only logged,
                        // with no dialog even in manual mode.
                        if (exception.Message.StartsWith("Pid already set to"))
                        {
                            Output?.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: {exception.Message}");
                        }
                        else
                        {
                            Output?.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: Set vid and pid failed: {exception.Message}");
                            if (!AutoUpdate)
                            {
                                MessageBoxShow(string.Format(Properties.Resources.SetVidPidFailed, exception.Message), DialogButtons.Ok,
                                    DialogIcon.Warning);
                            }
                        }
                    }
                }
                else
                {
                    // Logged only when -p set the ids.
                    if (SetVipPid)
                    {
                        Output?.WriteLine($"{DateTime.Now.ToString(CultureInfo.InvariantCulture)}: Dfu mode vid and pid set to {JalbetorHardware.GetDfuPid(pid):x8}");
                    }
                    FindFileVersions(CurrentHardware);
                    if (!AutoUpdate)
                    {
                        MessageBoxShow(Properties.Resources.FirmwareUpgradeSucceeded, DialogButtons.Ok, DialogIcon.Information);
                    }
                }

                // The UI is unlocked before Close, since OnClosing cancels closing while the main
                // panel is disabled.
                splashOverlay.Visibility = Visibility.Hidden;
                taskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.None;
                mainPanel.IsEnabled = true;

                if (AutoUpdate)
                {
                    Close();
                }

                // Runs after every outcome, including after Close in auto mode, to refresh the
                // device list.
                buttonDetect_Click(null, null);
            }));
        }

        private void OnProgressChanged(double progress)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The same 0.0 to 1.0 fraction feeds the label and the taskbar, whose progress
                // range is also 0 to 1.
                progressLabel.Content = taskbarItemInfo.ProgressValue = progress;
            }));
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // A disabled main panel means a send is running, so closing is refused.
            if (!mainPanel.IsEnabled)
            {
                e.Cancel = true;
                return;
            }

            if (Output != null)
            {
                // Flushing and closing here writes out the log, and setting Output to null makes
                // the later Output?.WriteLine calls skip the closed stream.
                Output?.Flush();
                Output?.Close();
                Output = null;
            }
        }
		
		private MessageBoxResult MessageBoxShow(string message, DialogButtons buttons, DialogIcon image = DialogIcon.None)
		{
			// All dialogs share one caption and have no default result.
			return dialogManager.CreateMessageDialog(message, Properties.Resources.MessageCaption, buttons, image, MessageBoxResult.None).Show();
		}
	}
}
