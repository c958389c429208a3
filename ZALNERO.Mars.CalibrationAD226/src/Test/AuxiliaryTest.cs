/*
 * Test page whose three buttons call the hardware's file-system test interface: testing a USB
 * flash drive after asking the user to attach one, testing internal flash, and formatting data
 * flash after a Yes/No confirmation. Activate only fetches the interface, so the buttons need the
 * page to have been activated first.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware.HardwareCalibration.Test;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.GeneralHardware;

namespace ZALNERO.Mars.CalibrationAD226.Test
{
	[ToolboxItem(false)]
	public partial class AuxiliaryTest : CalibrationControl, ICalibrationControl
	{
		public AuxiliaryTest()
		{
			InitializeComponent();
		}

		public void Activate(IGeneralHardware hardware)
		{
			fileSystemTest = hardware.GetInterface<IFileSystemTest>();
		}

		public override string ToString()
		{
			return "USB + Internal flash test";
		}

		private void buttonUsb_Click(object sender, EventArgs e)
		{
			// The prompt appears before the test runs and must be dismissed, giving the user time
			// to attach the drive.
			Common.UI.MessageBox.Show(Properties.Resources.PleaseAttachUsbFlashDrive, Properties.Resources.AttachUsbFlashDrive);
			if (fileSystemTest.TestUsbFlashDrive())
			{
				Common.UI.MessageBox.Show(Properties.Resources.TestSucceeded, Properties.Resources.TestSucceeded, MessageBoxButtons.OK, MessageBoxIcon.Information);
			} else {
				Common.UI.MessageBox.Show(Properties.Resources.TestFailed, Properties.Resources.TestFailed, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void buttonFlash_Click(object sender, EventArgs e)
		{
			if (fileSystemTest.TestInternalFlash())
			{
				Common.UI.MessageBox.Show(Properties.Resources.TestSucceeded, Properties.Resources.TestSucceeded, MessageBoxButtons.OK, MessageBoxIcon.Information);
			} else {
				Common.UI.MessageBox.Show(Properties.Resources.TestFailed, Properties.Resources.TestFailed, MessageBoxButtons.OK, MessageBoxIcon.Stop);
			}
		}

		private void buttonFormat_Click(object sender, EventArgs e)
		{
			// Formatting runs only on an explicit Yes; No or closing the dialog leaves the flash
			// untouched.
			if (Common.UI.MessageBox.Show(Properties.Resources.FormatConfirm, Properties.Resources.PleaseConfirm, MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				fileSystemTest.FormatInternalFlash();
			}
		}
	}
}
