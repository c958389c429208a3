/*
 * Lets the user pick which calibration sets to import or export. The constructor tags each check
 * box with its ImportExportOption flag, and CheckedOptions ORs together the flags of the ticked
 * boxes.
 */
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;

namespace ZALNERO.Mars.CalibrationAD226
{
	public partial class ImportExportOptionsForm : ZALNERO.Common.UI.GradientForm
	{
		public ImportExportOptionsForm()
		{
			InitializeComponent();
			checkBoxPhone.Tag = ImportExportOption.AudHeadset1;
			checkBoxInsert.Tag = ImportExportOption.AudHeadset2;
			checkBoxMasking.Tag = ImportExportOption.AudInsertMasking;
			checkBoxBone.Tag = ImportExportOption.AudBone;
		}

		public ImportExportOption CheckedOptions
		{
			get
			{
				ImportExportOption options = ImportExportOption.None;
				// Every control in the panel must be a CheckBox whose Tag holds a flag, or the
				// cast throws. Example: with Phone and Bone ticked, the result is AudHeadset1 |
				// AudBone; with nothing ticked, it is None.
				foreach (ZALNERO.Common.UI.CheckBox control in flowLayoutPanelOptions.Controls)
				{
					if (control.Checked)
					{
						options |= (ImportExportOption)control.Tag;
					}
				}

				return options;
			}
		}
	}
}
