/*
 * Lists the devices found by MarsHardware.FindDevices(8) in the combo box. Choosing one loads the
 * embedded AD226 image into that device's first firmware upgrade and shows the file and device
 * versions. Upgrade then sends the image to the selected device and reports success. The
 * constructor runs detection once, so the list is filled when the form opens.
 */
using System.Linq;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Common.Extensions;
using ZALNERO.Common.UI;

namespace FirmwareUpdateAD226
{
    public partial class Form1 : GradientForm
    {
        public Form1()
        {
            InitializeComponent();
            ButtonDetectClick(null, null);
        }

        private void ButtonDetectClick(object sender, System.EventArgs e)
        {
            comboBoxHardware.Items.Clear();
            foreach (var hardware in ZALNERO.Common.FirmwareUpdate.Mars.MarsHardware.FindDevices(8))
            {
                comboBoxHardware.Items.Add(hardware);
            }
            // Setting index 0 raises SelectedIndexChanged, which loads the image for the first
            // device. Upgrade stays disabled when nothing was found.
            if (comboBoxHardware.Items.Count > 0)
                comboBoxHardware.SelectedIndex = 0;
            buttonUpgrade.Enabled = comboBoxHardware.Items.Count > 0;
        }

        private void ComboBoxHardwareSelectedIndexChanged(object sender, System.EventArgs e)
        {
            var hardware = (ZALNERO.Common.FirmwareUpdate.Interfaces.IHardware)comboBoxHardware.SelectedItem;
            if (hardware == null)
                return;
            // A new stream over the resource is made for each selection. Load gets no version, so
            // the file version comes from the image itself.
            var stream = new System.IO.MemoryStream(Properties.Resources.AD226);
            var firmware = hardware.FirmwareUpgrade.First();
            firmware.Load(stream, null);
            labelFileVersion.Text = firmware.GetVersion(x => x.FileFirmwareVersion);
            labelHardwareFirmwareVersion.Text = firmware.GetVersion(x => x.HardwareFirmwareVersion);
        }

        private void ButtonCloseClick(object sender, System.EventArgs e)
        {
            Close();
        }

        private void ButtonUpgradeClick(object sender, System.EventArgs e)
        {
            var hardware = (ZALNERO.Common.FirmwareUpdate.Interfaces.IHardware)comboBoxHardware.SelectedItem;
            hardware.Send();
            MessageBox.Show(Properties.Resources.Form1_buttonUpgrade_Click_Firmware_Upgraded___successfuly, Properties.Resources.Form1_buttonUpgrade_Click_Firmware_Updated);
        }
    }
}
