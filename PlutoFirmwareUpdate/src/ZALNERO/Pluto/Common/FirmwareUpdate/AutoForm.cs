/*
 * Runs the automatic firmware update in a small window. The constructor opens the firmware source
 * and starts a worker thread. The worker finds detected Pluto devices, loads the image for each,
 * and asks the user before sending any image that is newer or forced. The worker and the UI thread
 * share result and promptEvent: the buttons write the answer and signal, and the worker waits on
 * the signal. UpdateMessage moves every UI change onto the UI thread. Closing the window sets
 * Cancel and waits for the worker to return.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ZALNERO.Common.CodeDownloader;
using ZALNERO.Common.CodeDownloader.Pluto;
using ZALNERO.Common.UI;
using ZALNERO.Pluto.Common.FirmwareUpdate.Properties;
using System.IO;
using System.Collections.Generic;

namespace ZALNERO.Pluto.Common.FirmwareUpdate
{
    public class AutoForm : GradientForm
    {
        /// <summary>
        /// One stream is shared by every device in the loop; the worker rewinds it before each
        /// Load.
        /// </summary>
        private System.IO.Stream firmwareStream;
        /// <summary>
        /// Written by the button handlers and by closing, and read by the worker after the wait, so
        /// the lock on promptEvent guards the writes that must not race.
        /// </summary>
        private DialogResult result;
        private Thread updateThread;
        private string promptFormat;
        private bool alwaysUpdate;
        AutoResetEvent promptEvent = new AutoResetEvent(false);

        private System.ComponentModel.IContainer components = null;
        private ProgressIndicator progressIndicator;
        private ZALNERO.Common.UI.Button buttonNo;
        private ZALNERO.Common.UI.Button buttonYes;
        private ZALNERO.Common.UI.Label labelMessage;
        private ZALNERO.Common.UI.Label labelCalibrationWarning;

        public AutoForm(string fileName, bool alwaysUpdate)
        {
            this.InitializeComponent();
            // The designer text is kept as the prompt format, with {0} the device and {1} the
            // version string, before the label switches to the search message.
            this.promptFormat = labelMessage.Text;
            this.alwaysUpdate = alwaysUpdate;
            labelMessage.Text = "Seaching for hardware ...";
            if (fileName == null)
            {
                firmwareStream = FirmwareTools.EmbeddedFirmware;
            }
            else
            {
                firmwareStream = new System.IO.FileStream(fileName, FileMode.Open, System.IO.FileAccess.Read);
            }

            // The handle is made here, on the UI thread, so that the worker's messages are posted to
            // this thread even when they come before the form is shown.
            CreateHandle();
            updateThread = new Thread(UpdateThread);
            updateThread.Name = "Firmware Update Thread";
            updateThread.Start();
            progressIndicator.Active = true;
        }

        /// <summary>
        /// Handles the Click event of the Yes button
        /// </summary>
        private void buttonYes_Click(object sender, EventArgs e)
        {
            // The AutoResetEvent stays signalled until the worker's WaitOne takes it, so a click
            // is not lost if it comes before the wait.
            result = DialogResult.Yes;
            promptEvent.Set();
        }

        /// <summary>
        /// Handles the Click event of the No button
        /// </summary>
        private void buttonNo_Click(object sender, EventArgs e)
        {
            result = DialogResult.No;
            promptEvent.Set();
        }

        /// <summary>
        /// Handles the thread that will update any hardware that needs it.
        /// </summary>
        private void UpdateThread()
        {
            // Only devices whose constructor connected successfully are kept.
            List<IHardware> hardwareList = new List<IHardware>();
            foreach (IHardware device in PlutoHardware.FindDevices())
            {
                if (device.Detected)
                {
                    hardwareList.Add(device);
                }
            }

            try
            {
                foreach (IHardware hardware in hardwareList)
                {
                    // Rewinding matters because the previous device's Load or Send left the shared
                    // stream at another position.
                    this.firmwareStream.Position = 0;
                    hardware.Load(this.firmwareStream, null);
                    // With alwaysUpdate set, the user is prompted even when the file version is
                    // not newer.
                    if ((hardware.FileFirmwareVersion > hardware.HardwareFirmwareVersion) || (alwaysUpdate))
                    {
                        // Found an update for this device, prompt if it is OK to update
                        string prompt = string.Format(promptFormat, hardware, FirmwareTools.GetVersion(hardware.FileFirmwareVersion));
                        // The answer is reset before the prompt shows, so a quick Yes is kept, and
                        // under the lock that closing takes, so a Cancel is never overwritten.
                        lock (promptEvent)
                        {
                            // The auto form is shut down - user hit the cancel button
                            if (result == DialogResult.Cancel)
                                return;
                            // Wait for an answer from the user
                            result = DialogResult.No;
                        }
                        this.UpdateMessage(prompt, true, false);
                        // Blocks the worker until Yes, No or closing sets the event.
                        promptEvent.WaitOne();
                        this.UpdateMessage(Resources.UpdatingFirmware, false, false);
                        // No only skips this device and the loop goes on. Cancel returns without
                        // posting the closing message, because the form is already closing.
                        if (result == DialogResult.Yes)
                        {
                            // Update the hardware
                            hardware.Send();
                            this.UpdateMessage("Updating succeded", false, false);
                            ZALNERO.Common.UI.MessageBox.Show("Firmware upgrade succeded, please disconnect or turn off hardware.", "Upgrade Succeded",
                                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else if (result == DialogResult.Cancel)
                        {
                            // Cancel all updates
                            return;
                        }
                    }
                }
            }
            catch (Exception)
            {
                ZALNERO.Common.UI.MessageBox.Show("Firmware upgrade failed. Please restart the application and try again.\nDo not turn off or disconnect the hardware.", "Upgrade Failed",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // A null message closes the form, after all devices are handled or after an error.
            this.UpdateMessage(null, false, false);
        }

        /// <summary>
        /// Updates the form thread safely
        /// </summary>
        /// <param name="message">The message box string</param>
        /// <param name="prompt">Show buttons Yes and No</param>
        /// <param name="calibrationWarning">Display a warning that calibration of the transducers will be lost</param>
        private void UpdateMessage(string message, bool prompt, bool calibrationWarning)
        {
            // Called from the worker thread; BeginInvoke posts the same call to the UI thread
            // without waiting for it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new UpdateTextDelegate(UpdateMessage), message, prompt, calibrationWarning);
            }
            else
            {
                // Close the form if there is no message
                if (message == null)
                {
                    // Closing raises FormClosing, which sets Cancel and joins the worker. The
                    // worker posted this message as its last step, so the join only waits for it
                    // to return.
                    this.Close();
                    return;
                }
                this.labelMessage.Text = message;
                this.buttonYes.Visible = prompt;
                this.buttonNo.Visible = prompt;
                this.progressIndicator.Active = !prompt;
                this.labelCalibrationWarning.Visible = calibrationWarning;
            }
        }

        private void AutoForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancel is written under the same lock the worker uses before prompting, then the
            // event is set so a waiting worker wakes and sees Cancel. Join keeps the form from
            // finishing its close while the worker is still running.
            lock (promptEvent)
                result = DialogResult.Cancel;
            this.promptEvent.Set();
            this.updateThread.Join();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // A firmware file is released; the embedded image is shared and stays open.
            if (disposing && firmwareStream is FileStream)
            {
                firmwareStream.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the controls. The Yes and No buttons and the warning label start hidden until
        /// UpdateMessage shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressIndicator = new ProgressIndicator();
            this.labelMessage = new ZALNERO.Common.UI.Label();
            this.buttonNo = new ZALNERO.Common.UI.Button();
            this.buttonYes = new ZALNERO.Common.UI.Button();
            this.labelCalibrationWarning = new ZALNERO.Common.UI.Label();
            this.SuspendLayout();
            // 
            // progressIndicator
            // 
            this.progressIndicator.Active = false;
            this.progressIndicator.ForeColor = System.Drawing.Color.White;
            this.progressIndicator.Location = new System.Drawing.Point(12, 12);
            this.progressIndicator.Name = "progressIndicator";
            this.progressIndicator.RightToLeft = RightToLeft.No;
            this.progressIndicator.Size = new System.Drawing.Size(30, 30);
            this.progressIndicator.TabIndex = 0;
            this.progressIndicator.Text = "progressIndicator1";
            // 
            // labelMessage
            // 
            this.labelMessage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelMessage.Location = new System.Drawing.Point(48, 9);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelMessage.Size = new System.Drawing.Size(328, 33);
            this.labelMessage.TabIndex = 1;
            this.labelMessage.Text = "New firmware found for {0}, Version: {1}. Do you want to update now?";
            // 
            // buttonNo
            // 
            this.buttonNo.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonNo.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonNo.Location = new System.Drawing.Point(298, 55);
            this.buttonNo.Name = "buttonNo";
            this.buttonNo.Size = new System.Drawing.Size(81, 28);
            this.buttonNo.TabIndex = 2;
            this.buttonNo.Text = "&No";
            this.buttonNo.Visible = false;
            this.buttonNo.Click += new EventHandler(this.buttonNo_Click);
            // 
            // buttonYes
            // 
            this.buttonYes.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonYes.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonYes.Location = new System.Drawing.Point(217, 55);
            this.buttonYes.Name = "buttonYes";
            this.buttonYes.Size = new System.Drawing.Size(81, 28);
            this.buttonYes.TabIndex = 2;
            this.buttonYes.Text = "&Yes";
            this.buttonYes.Visible = false;
            this.buttonYes.Click += new EventHandler(this.buttonYes_Click);
            // 
            // labelCalibrationWarning
            // 
            this.labelCalibrationWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelCalibrationWarning.AutoSize = true;
            this.labelCalibrationWarning.Location = new System.Drawing.Point(48, 42);
            this.labelCalibrationWarning.Name = "labelCalibrationWarning";
            this.labelCalibrationWarning.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelCalibrationWarning.Size = new System.Drawing.Size(326, 13);
            this.labelCalibrationWarning.TabIndex = 3;
            this.labelCalibrationWarning.Text = "WARNING: This upgrade requires re-calibration of the audiometer.";
            this.labelCalibrationWarning.Visible = false;
            // 
            // AutoForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(388, 92);
            this.Controls.Add(this.labelCalibrationWarning);
            this.Controls.Add(this.buttonYes);
            this.Controls.Add(this.buttonNo);
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.progressIndicator);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "AutoForm";
            this.Text = "Automatic Update";
            this.FormClosing += new FormClosingEventHandler(this.AutoForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
