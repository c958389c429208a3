/*
 * Hosts the calibration tool: the constructor connects to the hardware and builds the left-hand
 * selection list from three calibration groups, mapping each control to its radio button. Checking
 * a button swaps that control's UI into the right-hand group box and activates it against the
 * hardware, deactivating the previous one. A shared valuesChanged flag, set by any control's
 * ValuesChanged event, adds an asterisk to the title and drives the save prompt on closing. Saving
 * deactivates the current control, has mainControl save, and clears the flag.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Mars.Hardware;
using ZALNERO.Common.UI.CalibrationUi.Hardware;
using ZALNERO.Mars.CalibrationAD226.Hardware;
using ZALNERO.Mars.CalibrationAD226.Test;
using ZALNERO.Mars.CalibrationAD226.Audiometer;

namespace ZALNERO.Mars.CalibrationAD226
{
	public sealed partial class MainForm : ZALNERO.Common.UI.GradientForm
	{
		public MainForm()
		{
			InitializeComponent();
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			DoubleBuffered = true;
			title = Text;
			HardwareNames.OutputVoltage = "3.3";
			HardwareNames.OutputMps = new string[2] { "Phone, Right", "Phone, Left" };
			// The hardware object is kept for the form's lifetime, passed to each control on
			// activation, and disconnected when the form closes.
			hardware = MarsHardware.MarsHardwareFactory.CreateHardware((HardwareConstructionFlags) 8);
			hardware.ConnectionLost += hardware_ConnectionLost;

			panelLeft.SuspendLayout();
			// The selection control placed in the designer is removed, so only the per-group
			// controls built by AddGroup remain in the left panel.
			panelLeft.Controls.Remove(selectionControl1);

			AddGroup(new HardwareCalibration());
			AddGroup(new AudiometerCalibration());
			AddGroup(new TestGroup());


			panelLeft.ResumeLayout();
			mainControl.MainForm = this;
			// Tagging the main button with mainControl lets radioButton_CheckedChanged handle it
			// like any other calibration control once it is checked.
			radioButtonMain.Tag = mainControl;
		}

		public static bool ServiceMode
		{ get; set; }

		/// <summary>
		/// Maps each calibration control to the radio button created for it; Dictionary.Add throws
		/// if the same control instance is yielded twice.
		/// </summary>
		readonly Dictionary<ICalibrationControl, RadioButton> calibrationControls =
			new Dictionary<ICalibrationControl, RadioButton>();

		internal void NotifyValuesUnchanged()
		{
			valuesChanged = false;
			UpdateTitle();
		}

		void AddGroup(ICalibrationGroup group)
		{
			SelectionControl ui = new SelectionControl
			{
				Text = group.ToString(),
				Tag = group,
				TabStop = false
			};
			ui.Name += group.ToString();
			panelLeft.Controls.Add(ui);

			// This subscription repeats for every group, so with three groups the handler runs
			// three times per mainControl change; each run just sets the same flag and title.
			mainControl.ValuesChanged += calibrationControl_ValuesChanged;

			foreach (ICalibrationControl control in group.Controls)
			{
				// A group may yield null entries, and these get no button.
				if (control == null) { continue; }
				RadioButton radioButton = ui.AddButton(control);
				radioButton.CheckedChanged += radioButton_CheckedChanged;
				calibrationControls.Add(control, radioButton);
				control.ValuesChanged += calibrationControl_ValuesChanged;
			}

			ui.AllControlsAdded();
		}

		void calibrationControl_ValuesChanged()
		{
			valuesChanged = true;
			// The flag is set before marshalling, and Invoke blocks the raising thread until the
			// title has been updated on the UI thread.
			if (InvokeRequired)
			{
				Invoke(new ValuesChangedDelegate(calibrationControl_ValuesChanged));
				return;

			}

			UpdateTitle();
		}

		void UpdateTitle()
		{
			if (valuesChanged)
			{
				Text = title + "*";
			}
			else
			{
				Text = title;
			}
		}

		void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Cancel from the save prompt keeps the form open; by this point Yes has already saved
			// and No has discarded the pending changes.
			if (PromptSaveChanges() == DialogResult.Cancel)
			{
				e.Cancel = true;
				return;
			}

			if (currentCalibrationControl != null)
			{
				currentCalibrationControl.Deactivate();
			}

			hardware.Disconnect();

		}

		void radioButton_CheckedChanged(object sender, EventArgs e)
		{
			ZALNERO.Common.UI.RadioButton radioButton = (ZALNERO.Common.UI.RadioButton) sender;
			if (radioButton.Checked)
			{
				// Without a connection only the main button can stay checked; any other selection
				// is undone and the main page is shown instead.
				if (!hardware.Connected && !ReferenceEquals(radioButton, radioButtonMain))
				{
					radioButton.Checked = false;
					radioButtonMain.Checked = true;
					return;
				}

				// Unchecking the previous button re-enters this handler, but with Checked false
				// that call does nothing.
				if (currentRadioButton != null && !ReferenceEquals(currentRadioButton,  radioButton))
				{
					currentRadioButton.Checked = false;
					currentCalibrationControl.Deactivate();
				}

				currentRadioButton = radioButton;
				currentCalibrationControl = (ICalibrationControl)radioButton.Tag;
				Control ui = currentCalibrationControl.Ui;
				ui.Dock = DockStyle.Fill;
				// Only one control's UI occupies the group box at a time.
				groupBoxActive.Controls.Clear();
				groupBoxActive.Controls.Add(ui);
				groupBoxActive.Text = ui.ToString();
				ActivateCurrentControl();
			}
		}

		/// <summary>
		/// NullReferenceException and NotSupportedException during activation disable the control's
		/// UI instead of ending the program; OperationCanceledException closes the form, which
		/// still runs the save prompt in FormClosing.
		/// </summary>
		void ActivateCurrentControl()
		{
			try
			{
				if (currentCalibrationControl != null)
				{
					currentCalibrationControl.Activate(hardware);
				}
			}
			catch (NullReferenceException)
			{
				DisableCurrentControl();
			}
			catch (NotSupportedException)
			{
				DisableCurrentControl();
			}
			catch (OperationCanceledException)
			{
				Close();
			}
		}

		void DisableCurrentControl()
		{
			currentCalibrationControl.Deactivate();
			currentCalibrationControl.Ui.Enabled = false;
		}

		void hardware_ConnectionLost()
		{
			if (InvokeRequired)
			{
				// BeginInvoke is used instead of Invoke, so the thread raising the event does not
				// wait for the UI thread.
				BeginInvoke(new ConnectionLostDelegate(hardware_ConnectionLost));
				return;
			}
			
			// Checking the main button deactivates the active calibration control through
			// radioButton_CheckedChanged.
			radioButtonMain.Checked = true;
		}

		void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Returns OK without a prompt when nothing changed; otherwise Yes saves, No clears the
		/// flag, and any other answer sets DialogResult to None so that an OK or Save button click
		/// does not close the form.
		/// </summary>
		private DialogResult PromptSaveChanges()
		{
			if (!valuesChanged)
			{
				return DialogResult.OK;
			}

			DialogResult result = ZALNERO.Common.UI.MessageBox.Show(
				ZALNERO.Common.UI.CalibrationUi.Properties.Resources.SaveChanges,
				ZALNERO.Common.UI.CalibrationUi.Properties.Resources.SaveChangesHeader, MessageBoxButtons.YesNoCancel);
			switch (result)
			{
				case DialogResult.Yes:
					SaveCalibration();
					break;
				case DialogResult.No:
					valuesChanged = false;
					break;
				default:
					DialogResult = DialogResult.None;
					break;
			}

			return result;
		}

		void buttonOK_Click(object sender, EventArgs e)
		{
			SaveCalibration();
			Close();
		}

		private void SaveCalibration()
		{
			if (currentCalibrationControl != null)
			{
				currentCalibrationControl.Deactivate();
			}
			mainControl.Save();
			NotifyValuesUnchanged();
		}

		void MainForm_Load(object sender, EventArgs e)
		{
			radioButtonMain.Checked = true;
		}

		/// <summary>
		/// Saving deactivates the current control, so it is activated again afterwards to keep the
		/// page usable.
		/// </summary>
		void buttonSave_Click(object sender, EventArgs e)
		{
			SaveCalibration();
			ActivateCurrentControl();
		}

		private ICalibrationControl currentCalibrationControl;
		private ZALNERO.Common.UI.RadioButton currentRadioButton;
		private readonly IGeneralHardware hardware;
		private readonly string title;
		private bool valuesChanged;
	}
}
