/*
 * A battery calibration panel with only current offset and gain. Activate gets the battery
 * simulator calibration through the controller, subscribes to current readings, fixes the test
 * voltage, loads the limits and stored values into the two controls and starts measuring. The
 * change handlers write a control value back only when it differs from the stored one, then raise
 * ValuesChanged. Deactivate unsubscribes and releases the controller.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using Seldavex.Common.CalibrationUiWpf.MenuControl;

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
	public partial class BatteryCalibrationNoVoltage : ICalibrationControl
	{
		private IBatterySimulatorCalibration measurement;
		private readonly CalibrationController calibrationController = new CalibrationController();
		public event ValuesChangedDelegate ValuesChanged = () => { };

		public BatteryCalibrationNoVoltage()
		{
			InitializeComponent();
		}

		public void Activate(IGeneralHardware hardware)
		{
			measurement = calibrationController.Activate<IBatterySimulatorCalibration>(hardware);
			measurement.BatteryCurrent += OnBatteryCurrentMeasured;
			// No control exists for the test voltage here, so it is set to a fixed 1.5 on every
			// activation.
			measurement.TestVoltage = 1.5;
			// Limits go in before each value, so the value is held to the hardware range.
			adjustControlCurrentOffset.SetLimits(measurement.CurrentOffsetLimits);
			adjustControlCurrentOffset.Value = measurement.CurrentOffset;
			adjustControlCurrentGain.SetLimits(measurement.CurrentGainLimits);
			adjustControlCurrentGain.Value = measurement.CurrentGain;
			measurement.Start();
		}

		public void Deactivate()
		{
			measurement.BatteryCurrent -= OnBatteryCurrentMeasured;
            calibrationController.Deactivate();
		}

		public override string ToString() { return "Battery"; }

		private void OnCurrentOffsetChanged(object sender, System.EventArgs e)
		{
			if (measurement == null)
				return;
			// The cast to short truncates, so 3.9 and then 3.0 both give 3 and the second change
			// writes nothing.
			var value = (short)adjustControlCurrentOffset.Value;
			if (value == measurement.CurrentOffset) return;
			measurement.CurrentOffset = value;
			ValuesChanged();
		}

		private void OnCurrentGainChanged(object sender, System.EventArgs e)
		{
			if (measurement == null)
				return;
			var value = (float)adjustControlCurrentGain.Value;
			if (value == measurement.CurrentGain) return;
			measurement.CurrentGain = value;
			ValuesChanged();
		}

		private void OnBatteryCurrentMeasured(int frequency, double current)
		{
			meterControlCurrent.Value = current;
		}
	}
}
