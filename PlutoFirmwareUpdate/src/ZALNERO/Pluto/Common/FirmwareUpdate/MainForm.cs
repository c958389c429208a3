/*
 * A Windows Forms window that lists the units from FirmwareTools.DetectedHardware and sends
 * firmware to the one selected. The constructor runs DetectHardware, which fills the list and then
 * calls ShowFirmware. ShowFirmware loads the current image (the embedded one, or the bytes of a
 * chosen file) into the selected unit and shows the image's version. It runs again on each change
 * of selection and after each file is opened. Update sends the loaded image and then detects the
 * units again.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ZALNERO.Common.CodeDownloader;
using ZALNERO.Common.UI;

namespace ZALNERO.Pluto.Common.FirmwareUpdate
{
    /// <summary>
    /// The updater started without arguments: lists the detected units with their firmware
    /// versions and sends the embedded image, or a chosen file, to the selected unit.
    /// </summary>
    public class MainForm : GradientForm
    {
        /// <summary>
        /// The chosen file's image, or null for the embedded one.
        /// </summary>
        private byte[] fileImage;
        /// <summary>
        /// Path of the chosen file, set together with fileImage; it is used only for the label text
        /// and is null while the embedded image is in use.
        /// </summary>
        private string fileName;

        private System.ComponentModel.IContainer components = null;
        private ZALNERO.Common.UI.GroupBox groupBoxHardware;
        private ZALNERO.Common.UI.ComboBox comboBoxHardware;
        private ZALNERO.Common.UI.GroupBox groupBoxFirmware;
        private ZALNERO.Common.UI.Label labelFirmware;
        private ZALNERO.Common.UI.Button buttonOpen;
        private ZALNERO.Common.UI.Button buttonUpdate;
        private ZALNERO.Common.UI.Button buttonClose;

        public MainForm()
        {
            this.InitializeComponent();
            // InitializeComponent must run first, because DetectHardware uses the combo box, the
            // label and the Update button.
            this.DetectHardware();
        }

        /// <summary>
        /// Fills the list with the units that answered, each queried for its version again.
        /// </summary>
        private void DetectHardware()
        {
            comboBoxHardware.Items.Clear();
            foreach (IHardware hardware in FirmwareTools.DetectedHardware)
            {
                if (hardware.Detected)
                    comboBoxHardware.Items.Add(hardware);
            }
            // With an empty list no item is selected, so ShowFirmware finds no unit and disables
            // Update.
            if (comboBoxHardware.Items.Count > 0)
                comboBoxHardware.SelectedIndex = 0;
            // Called directly so the label and button are refreshed even when nothing gets
            // selected.
            this.ShowFirmware();
        }

        /// <summary>
        /// Loads the image into the selected unit and shows its version.
        /// </summary>
        private void ShowFirmware()
        {
            IHardware hardware = comboBoxHardware.SelectedItem as IHardware;
            string image = fileName == null ? "Embedded firmware" : Path.GetFileName(fileName);
            if (hardware != null)
            {
                // The file's bytes are wrapped in a new MemoryStream on each call, so the same
                // file can be loaded into every unit that is selected later. The null version
                // means the version is read from the data.
                hardware.Load(fileImage == null ? FirmwareTools.EmbeddedFirmware : new MemoryStream(fileImage), null);
                image += ", Version: " + FirmwareTools.GetVersion(hardware.FileFirmwareVersion);
            }
            labelFirmware.Text = image;
            buttonUpdate.Enabled = hardware != null;
        }

        private void LoadFile(string path)
        {
            // If reading fails, the exception leaves fileImage and fileName as they were, because
            // both are assigned only after the read.
            fileImage = File.ReadAllBytes(path);
            fileName = path;
            this.ShowFirmware();
        }

        private void comboBoxHardware_Format(object sender, ListControlConvertEventArgs e)
        {
            IHardware hardware = (IHardware)e.ListItem;
            e.Value = string.Format("{0}, Version: {1}", hardware, FirmwareTools.GetVersion(hardware.HardwareFirmwareVersion));
        }

        private void comboBoxHardware_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShowFirmware();
        }

        private void buttonOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Firmware files (*.upg;*.bin)|*.upg;*.bin|All files (*.*)|*.*";
                // A cancelled dialog changes nothing.
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    this.LoadFile(dialog.FileName);
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            IHardware hardware = comboBoxHardware.SelectedItem as IHardware;
            if (hardware == null)
                return;
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Send runs on the UI thread and blocks the window until it finishes; the wait
                // cursor is shown in the meantime.
                hardware.Send();
                ZALNERO.Common.UI.MessageBox.Show("Firmware upgrade succeded, please disconnect or turn off hardware.", "Upgrade Succeded",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // Every exception type gets this same message.
                ZALNERO.Common.UI.MessageBox.Show("Firmware upgrade failed. Please restart the application and try again.\nDo not turn off or disconnect the hardware.", "Upgrade Failed",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs after both outcomes, since the catch takes every exception. Detecting again
            // rebuilds the list, and ShowFirmware then loads the image into the newly found unit.
            this.Cursor = Cursors.Default;
            this.DetectHardware();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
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
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBoxHardware = new ZALNERO.Common.UI.GroupBox();
            this.comboBoxHardware = new ZALNERO.Common.UI.ComboBox();
            this.groupBoxFirmware = new ZALNERO.Common.UI.GroupBox();
            this.labelFirmware = new ZALNERO.Common.UI.Label();
            this.buttonOpen = new ZALNERO.Common.UI.Button();
            this.buttonUpdate = new ZALNERO.Common.UI.Button();
            this.buttonClose = new ZALNERO.Common.UI.Button();
            this.groupBoxHardware.SuspendLayout();
            this.groupBoxFirmware.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxHardware
            // 
            this.groupBoxHardware.Controls.Add(this.comboBoxHardware);
            this.groupBoxHardware.Location = new System.Drawing.Point(12, 12);
            this.groupBoxHardware.Name = "groupBoxHardware";
            this.groupBoxHardware.Size = new System.Drawing.Size(364, 55);
            this.groupBoxHardware.TabIndex = 0;
            this.groupBoxHardware.Text = "Hardware";
            // 
            // comboBoxHardware
            // 
            this.comboBoxHardware.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxHardware.FormattingEnabled = true;
            this.comboBoxHardware.Location = new System.Drawing.Point(9, 20);
            this.comboBoxHardware.Name = "comboBoxHardware";
            this.comboBoxHardware.Size = new System.Drawing.Size(346, 21);
            this.comboBoxHardware.TabIndex = 0;
            this.comboBoxHardware.Format += new ListControlConvertEventHandler(this.comboBoxHardware_Format);
            this.comboBoxHardware.SelectedIndexChanged += new EventHandler(this.comboBoxHardware_SelectedIndexChanged);
            // 
            // groupBoxFirmware
            // 
            this.groupBoxFirmware.Controls.Add(this.labelFirmware);
            this.groupBoxFirmware.Controls.Add(this.buttonOpen);
            this.groupBoxFirmware.Location = new System.Drawing.Point(12, 73);
            this.groupBoxFirmware.Name = "groupBoxFirmware";
            this.groupBoxFirmware.Size = new System.Drawing.Size(364, 55);
            this.groupBoxFirmware.TabIndex = 1;
            this.groupBoxFirmware.Text = "Firmware";
            // 
            // labelFirmware
            // 
            this.labelFirmware.Location = new System.Drawing.Point(6, 23);
            this.labelFirmware.Name = "labelFirmware";
            this.labelFirmware.Size = new System.Drawing.Size(262, 20);
            this.labelFirmware.TabIndex = 0;
            // 
            // buttonOpen
            // 
            this.buttonOpen.Location = new System.Drawing.Point(274, 18);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(81, 28);
            this.buttonOpen.TabIndex = 1;
            this.buttonOpen.Text = "&Open ...";
            this.buttonOpen.Click += new EventHandler(this.buttonOpen_Click);
            // 
            // buttonUpdate
            // 
            this.buttonUpdate.Location = new System.Drawing.Point(208, 134);
            this.buttonUpdate.Name = "buttonUpdate";
            this.buttonUpdate.Size = new System.Drawing.Size(81, 28);
            this.buttonUpdate.TabIndex = 2;
            this.buttonUpdate.Text = "&Update";
            this.buttonUpdate.Click += new EventHandler(this.buttonUpdate_Click);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(295, 134);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(81, 28);
            this.buttonClose.TabIndex = 3;
            this.buttonClose.Text = "&Close";
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(388, 172);
            this.Controls.Add(this.groupBoxHardware);
            this.Controls.Add(this.groupBoxFirmware);
            this.Controls.Add(this.buttonUpdate);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.Text = "Pluto Firmware Update";
            this.groupBoxHardware.ResumeLayout(false);
            this.groupBoxFirmware.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
