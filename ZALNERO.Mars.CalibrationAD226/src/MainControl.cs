/*
 * Calibration page that connects to the hardware, shows its versions and calibration dates, and
 * moves calibration data between the device, the host and .cal files. Activate takes the hardware.
 * SetConnectionActive then switches the controls, fetches the calibration interfaces and calls
 * ReadValues. The button handlers go through those interfaces. Edits raise ValuesChanged, and
 * writing to or reading from the device tells MainForm the values are unchanged.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.UI;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Properties;
using MessageBox = ZALNERO.Common.UI.MessageBox;

namespace ZALNERO.Mars.CalibrationAD226
{
	public partial class MainControl : UserControlBase, ICalibrationControl
	{
		/// <summary>
		/// Starts with an empty handler, so it can be raised without a null check when nobody
		/// subscribes.
		/// </summary>
		public event ValuesChangedDelegate ValuesChanged = () => { };

		public MainControl()
		{
			InitializeComponent();
			// The designer texts are format templates. They are captured once because ReadValues
			// overwrites the labels, which would lose the placeholders.
			hardwareVersionString = labelHardwareVersion.Text;
			firmwareVersionString = labelFirmwareVersion.Text;
			lastCalibrationDateText = labelLastCalibrationDate.Text;
		}

		public void Activate(IGeneralHardware newHardware)
		{
			// The old hardware is unhooked before the swap because the handler is added again
			// below on every activation.
			if (hardware != null)
			{
				hardware.ConnectionLost -= OnConnectionLost;
			}

			hardware = newHardware;
			// Only the first activation calls Connect(0). Later ones just reflect the hardware's
			// current connection state.
			if (first)
			{
				buttonConnect_Click(null, null);
				first = false;
			}
			else
			{
				SetConnectionActive(newHardware.Connected);
			}

			hardware.ConnectionLost += OnConnectionLost;
			buttonConnect.Select();
		}

		public void Deactivate()
		{
			// Unhooked here too: a lost connection while another page is shown must not reach
			// this control without its hardware.
			if (hardware != null)
			{
				hardware.ConnectionLost -= OnConnectionLost;
			}
			hardware = null;
		}

		public Control Ui => this;

		public MainForm MainForm { get; set; }

		public void Save()
		{
			calibrationManager.Save();
			MessageBox.Show(Resources.ValuesWrittenSuccessfully, Resources.OperationSucceeded);
		}

		public override string ToString()
		{
			return "Main";
		}

		private void buttonConnect_Click(object sender, EventArgs e)
		{
			SetConnectionActive(hardware.Connect(0));
		}

		private void SetConnectionActive(bool active)
		{
			groupBoxVersions.Enabled = active;
			groupBoxCalibrationInformation.Enabled = active;

			buttonWriteHw.Enabled = active;
			buttonReadHw.Enabled = active;
			buttonImport.Enabled = active;
			buttonSave.Enabled = active;

			// The interfaces follow hardware.Connected, not the argument. While disconnected they
			// are null, and the handlers that use them are disabled.
			if (hardware.Connected)
			{
				calibrationManager = hardware.GetInterface<ICalibrationManager>();
				calibrationInformation = hardware.GetInterface<ICalibrationInformation>();
			}
			else
			{
				calibrationManager = null;
				calibrationInformation = null;
			}

			// ReadValues queries the hardware, so it runs only for an active connection.
			if (active)
			{
				ReadValues();
			}
		}

		private void OnConnectionLost()
		{
			// ConnectionLost may arrive off the UI thread. BeginInvoke queues this method again on
			// the UI thread, where the else branch runs.
			if (InvokeRequired)
			{
				BeginInvoke(new ConnectionLostDelegate(OnConnectionLost));
			}
			else
			{
				SetConnectionActive(false);
			}
		}

		private void MainControl_Load(object sender, EventArgs e)
		{
			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			DateTime builddate = VersionHelper.GetDatetimeFromVersion(version);
			// The label text is a template: {0} is the major version, {1} the minor version and
			// {2} the build date derived from the version.
			labelApplicationVersion.Text = string.Format(labelApplicationVersion.Text, version.Major, version.Minor, builddate.ToLongDateString());
		}

		private ICalibrationInformation calibrationInformation;
		private ICalibrationManager calibrationManager;
		private IGeneralHardware hardware;
		private readonly string hardwareVersionString;
		private readonly string firmwareVersionString;
		private readonly string lastCalibrationDateText;
		private bool first = true;

		private void buttonWriteHw_Click(object sender, EventArgs e)
		{
			Save();
			MainForm.NotifyValuesUnchanged();
		}

		private void buttonReadHw_Click(object sender, EventArgs e)
		{
			// The connection is checked after the reload. If the hardware is disconnected by then,
			// nothing is read and no success is shown.
			calibrationManager.Reload();
			if (!hardware.Connected)
			{
				return;
			}

			ReadValues();
			MessageBox.Show(Resources.ValuesReadSuccessfully, Resources.OperationSucceeded);

			MainForm.NotifyValuesUnchanged();
		}

		private void buttonImport_Click(object sender, EventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog
			{
								Filter = Properties.Resources.CalibrationFilesDialogFilter,
				CheckFileExists = true,
				DefaultExt = "cal",
				Multiselect = false,
			};

			if (openFileDialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				// A null resolver keeps external references in the file from being fetched.
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(openFileDialog.FileName);

				// All four sets are imported. Any exception from loading or importing is reported
				// as an invalid file format.
				calibrationManager.Import(xmlDocument.DocumentElement, ImportExportOption.AudHeadset1 | ImportExportOption.AudHeadset2 | ImportExportOption.AudBone |
				                                                       ImportExportOption.AudInsertMasking);

				// The imported values are only marked as changed here. The write button sends them
				// to the device.
				ValuesChanged();

				MessageBox.Show(Properties.Resources.CalibrationImportedSuccessfully);
			}
			catch (Exception)
			{
				MessageBox.Show(Resources.InvalidFileFormat, Resources.InvalidFileFormatHeader);
			}
		}

		private void buttonSave_Click(object sender, EventArgs e)
		{
			SaveFileDialog dialog = new SaveFileDialog
			{
								Filter = Properties.Resources.CalibrationFilesDialogFilter,
				DefaultExt = "cal",
				OverwritePrompt = true,
			};

			if (dialog.ShowDialog() != DialogResult.OK)
			{
				return;
			}

			calibrationManager.Export(ImportExportOption.All).Save(dialog.FileName);
		}

		private void dateTimePickerNextCalibrationDate_ValueChanged(object sender, EventArgs e)
		{
			// ReadValues sets Value, which fires this handler. The equality check stops that
			// refresh from raising ValuesChanged.
			if (dateTimePickerNextCalibrationDate.Value ==
			    calibrationInformation.NextCalibrationDate)
			{
				return;
			}

			calibrationInformation.NextCalibrationDate = dateTimePickerNextCalibrationDate.Value;
			ValuesChanged();
		}

		private void ReadValues()
		{
			IVersionInfo versionInfo = hardware.GetInterface<IVersionInfo>();
			string hardwareVersion = VersionHelper.FormatVersion(versionInfo.HardwareVersion, "{0}.{1}");
			labelHardwareVersion.Text = string.Format(hardwareVersionString, hardwareVersion,
				hardware.ProductName);
			string firmwareVersion = VersionHelper.FormatVersion(versionInfo.FirmwareVersion, "{0:#}.{1:0}");
			DateTime firmwareDate = VersionHelper.GetDatetimeFromFirmware(versionInfo.FirmwareVersion);
			labelFirmwareVersion.Text = string.Format(firmwareVersionString, firmwareVersion,
				GetDateString(firmwareDate));

			// Without calibration information, the versions are still shown but the dates are left
			// as they are.
			if (calibrationInformation == null)
			{
				return;
			}

			labelLastCalibrationDate.Text =
				string.Format(lastCalibrationDateText, GetDateString(calibrationInformation.LastCalibrationDate));
			dateTimePickerNextCalibrationDate.Value = calibrationInformation.NextCalibrationDate;
		}

		private static string GetDateString(DateTime date)
		{
			// Years before 2000 count as no date. For example, DateTime.MinValue (year 1) gives an
			// empty string.
			return date.Year < 2000 ? "" : date.ToLongDateString();
		}
	}
}
