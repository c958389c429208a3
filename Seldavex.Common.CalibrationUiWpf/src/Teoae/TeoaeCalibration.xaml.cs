/*
 * Hosts the TEOAE transducer calibration screen: Activate obtains an ITeoaeCalibration from the
 * CalibrationController, subscribes to its microphone events and fills the signal combo box, and
 * selecting a signal restarts the calibration for that signal. The damping slider writes its value
 * straight into the calibration object and raises ValuesChanged. The gain calculation button
 * stores the measured gain for that value. Activate must run before any handler touches
 * teoaeCalibration, and Deactivate removes the subscriptions and clears that reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.TEOAE.Calibration;
using ZALNERO.Common.Logic.Tools;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Properties;

namespace Seldavex.Common.CalibrationUiWpf.Teoae {
	public partial class TeoaeCalibration : ICalibrationControl, IShortcutControl
	{
		/// <summary>
		/// Runs once before the first instance, so EnumWrapper&lt;SignalType&gt; has the resource
		/// manager before Activate builds the combo box items.
		/// </summary>
		static TeoaeCalibration(){
			EnumWrapper<SignalType>.SetResourceManager(Properties.Resources.ResourceManager);
		}

		private readonly CalibrationController calibrationController = new CalibrationController();
		private ITeoaeCalibration teoaeCalibration;
		private readonly string calibrationLevelText;
		/// <summary>
		/// Set while the slider is filled in code, so adjustControlDamping_ValueChanged does not
		/// write that value back into the calibration.
		/// </summary>
		private bool updating;

		public event ValuesChangedDelegate ValuesChanged = () => { };

		public TeoaeCalibration()
		{
			InitializeComponent();
			// The label's original content is kept as a format template, because the signal
			// selection handler later overwrites the label with the formatted level.
			calibrationLevelText = labelCalibrationLevel.Content.ToString();
		}

		public TeoaeCalibration(string discription)
			:this()
		{
			instructionsControl.Text = discription;
		}

		public void Activate(IGeneralHardware hardware)
		{
			teoaeCalibration = calibrationController.Activate<ITeoaeCalibration>(hardware);
			teoaeCalibration.ProbeMichrophoneGainOutOfRange += measurement_ProbeMichrophoneGainOutOfRangeDelegate;
			teoaeCalibration.ProbeMichrophoneResult += measurement_ProbeMichrophoneResult;
			var probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
			if (probeShoulderBoxStatus != null)
			{
				probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += Setup_ShoulderBoxStatusChanged;
				// The control is enabled only while the probe is on, and
				// Setup_ShoulderBoxStatusChanged tracks later changes.
				IsEnabled = probeShoulderBoxStatus.ProbeStatusOn;
			}
			// Selecting the first signal starts the calibration (comboBoxSignal_SelectedIndexChanged).
			comboBoxSignal.SetEnumWrappers((SignalType[])Enum.GetValues(typeof(SignalType)));
			comboBoxSignal.SelectedIndex = 0;
		}

		public void Deactivate() {
			if (calibrationController.Hardware!=null)
			{
				var probeShoulderBoxStatus = calibrationController.Hardware.GetInterface<IProbeShoulderBoxStatus>();
				if (probeShoulderBoxStatus != null)
				{
					probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= Setup_ShoulderBoxStatusChanged;
				}
			}
			if (teoaeCalibration != null)
			{
				teoaeCalibration.ProbeMichrophoneGainOutOfRange -= measurement_ProbeMichrophoneGainOutOfRangeDelegate;
				teoaeCalibration.ProbeMichrophoneResult -= measurement_ProbeMichrophoneResult;
			}
			calibrationController.Deactivate();
			// Once this is null, adjustControlDamping_ValueChanged returns early.
			teoaeCalibration = null;
		}

		public void Navigate(bool goForward)
		{
			// An enabled button means a damping change has no calculated gain yet, so the gain is
			// calculated first. The signal change that follows disables the button.
			if (buttonCalculateGain.IsEnabled)
			{
				CalculateGain();
				panelStoreWarning.Visibility = Visibility.Hidden;
			}
			CalibrationController.Navigate(goForward, comboBoxSignal);
		}

		private void Setup_ShoulderBoxStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn) {
			// The status event may arrive off the UI thread, so IsEnabled is set through the
			// dispatcher.
			this.Dispatcher.BeginInvoke(new Action(() => {
				IsEnabled = probeStatusOn;
			}));
		}

		private void comboBoxSignal_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
		{
			if (comboBoxSignal.SelectedItem == null) return;
			panelStoreWarning.Visibility = Visibility.Hidden;
			meterControlMicLevel.SetVisible(false);
			var signal = (SignalType)(EnumWrapper<SignalType>)comboBoxSignal.SelectedItem;
			// Measurement is stopped before the signal is switched and is restarted with the new
			// signal's limits below.
			teoaeCalibration.Stop();
			teoaeCalibration.Signal = signal;

			try
			{
				meterControlMicLevel.Minimum = teoaeCalibration.MinGain;
				meterControlMicLevel.Maximum = teoaeCalibration.MaxGain;
				teoaeCalibration.Start();
					labelStoredMic.Content = teoaeCalibration.Gain;
					updating = true;
					// Tone signals allow a minimum damping of 45, and other signals allow 30.
					adjustControlDamping.Minimum = signal == SignalType.Tone ? 45 : 30;
					adjustControlDamping.Value = teoaeCalibration.CalibrationValue;
					updating = false;
					labelCalibrationLevel.Content = string.Format(calibrationLevelText, teoaeCalibration.CalibrationLevel);
			}
			catch (ArgumentOutOfRangeException)
			{
				// With some sound cards, the calibration value is reset between SignalType changing (to an invalid value).
				// When this happens, the out-of-range value is ignored
				var minimum = adjustControlDamping.Minimum;
				var maximum = adjustControlDamping.Maximum;
				var value = teoaeCalibration.CalibrationValue;
				// Rethrows only when the value is strictly inside the slider range. For example,
				// with a minimum of 30, a value of 20 is swallowed, and the label updates after
				// the failing line are skipped.
				if (value < maximum && value > minimum) throw;
			}

			// A freshly selected signal has no pending change to store.
			buttonCalculateGain.IsEnabled = false;
		}

		private void adjustControlDamping_ValueChanged(object sender, EventArgs e)
		{
			if (updating || teoaeCalibration == null) return;
			// Only non-Tone signals enable the gain calculation, and only when the slider differs
			// from the stored value by more than 0.01. Once enabled, the button stays enabled
			// until a gain is calculated or the signal changes.
			if ((SignalType)(EnumWrapper<SignalType>)comboBoxSignal.SelectedItem != SignalType.Tone && Math.Abs(adjustControlDamping.Value - teoaeCalibration.CalibrationValue) > 0.01)
			{
				buttonCalculateGain.IsEnabled = true;
			}
			panelStoreWarning.Visibility = buttonCalculateGain.IsEnabled ? Visibility.Visible : Visibility.Hidden;
			var newValue = adjustControlDamping.Value;
			// Changes of 0.0001 or less neither reach the calibration nor raise ValuesChanged.
			if (!(Math.Abs(newValue-teoaeCalibration.CalibrationValue)>0.0001)) return;
			teoaeCalibration.CalibrationValue = newValue;
			ValuesChanged();
		}

		private void buttonCalculateGain_Click(object sender, EventArgs e)
		{
			CalculateGain();
			panelStoreWarning.Visibility = Visibility.Hidden;
		}

		private void measurement_ProbeMichrophoneResult(double gain)
		{
			// ValuesChanged is raised on the calling thread, while the meter is updated later on
			// the UI thread.
			ValuesChanged();
			this.Dispatcher.BeginInvoke(()=>{
					var signal = (SignalType)(EnumWrapper<SignalType>)comboBoxSignal.SelectedItem;
					// The microphone meter stays hidden for Tone signals.
					meterControlMicLevel.SetVisible(signal != SignalType.Tone);
					meterControlMicLevel.Value = gain;
			});
		}
		private static void measurement_ProbeMichrophoneGainOutOfRangeDelegate(ErrorRange errorRange, double limit)
		{
			MessageBoxMaster.Show(string.Format(GetMessage(errorRange), limit), Properties.Resources.Warning, MessageBoxButton.OK, MessageBoxImage.None);
		}

		private static string GetMessage(ErrorRange errorRange)
		{
			switch (errorRange)
			{
				case ErrorRange.GainIsToLow:
					return Properties.Resources.WarningGainIsToLow;
				case ErrorRange.GainIsToHigh:
					return Properties.Resources.WarningGainIsToHigh;
				default:
					// Only the two known ErrorRange values have messages, and any other value
					// throws.
					throw new ArgumentException();
			}
		}

		private void CalculateGain()
		{
			teoaeCalibration.CalculateGain();
			labelStoredMic.Content = teoaeCalibration.Gain;
		}

		public override string ToString()
		{
			return "Transducer Calibration";
		}

		public void AdjustChange(int step)
		{
			// Each step lowers damping by 0.1, so step 3 subtracts 0.3 and a negative step raises
			// it. The change goes through adjustControlDamping_ValueChanged like a manual edit.
			adjustControlDamping.Value -= 0.1 * step;
		}

	}
}
