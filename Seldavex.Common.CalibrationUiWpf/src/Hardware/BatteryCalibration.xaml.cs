/*
 * Binds five adjustment controls to a battery simulator calibration object that the controller
 * gets from the hardware. Activate subscribes to current readings, copies the stored test voltage,
 * offsets and gains into the controls, and then starts measuring. Each control's change handler
 * writes its value back only when it differs from the stored one, and the offset and gain handlers
 * then raise ValuesChanged. Deactivate unsubscribes and releases the controller, so Activate must
 * come first.
 */
using System;
using System.CodeDom.Compiler;
using System.Windows.Controls;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using Seldavex.Common.CalibrationUiWpf.MenuControl;

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
	public partial class BatteryCalibration : ICalibrationControl
	{
		private IBatterySimulatorCalibration measurement;
		private readonly CalibrationController calibrationController = new CalibrationController();
		/// <summary>
		/// ValuesChanged starts with an empty handler, so the handlers can call it without a null
		/// check.
		/// </summary>
		public event ValuesChangedDelegate ValuesChanged = () => { };

		public BatteryCalibration()
		{
			InitializeComponent();
		}

		public void Activate(IGeneralHardware hardware)
		{
			measurement = calibrationController.Activate<IBatterySimulatorCalibration>(hardware);
			measurement.BatteryCurrent += OnBatteryCurrentMeasured;
			adjustControlVoltage.Value = measurement.TestVoltage;
			adjustControlVoltageOffset.Value = measurement.VoltageOffset;
			adjustControlVoltageGain.Value = measurement.VoltageGain;
			adjustControlCurrentOffset.Value = measurement.CurrentOffset;
			adjustControlCurrentGain.Value = measurement.CurrentGain;
			measurement.Start();
		}

		public void Deactivate()
		{
			measurement.BatteryCurrent -= OnBatteryCurrentMeasured;
            calibrationController.Deactivate();
		}

		public override string ToString() { return "Battery"; }

		private void OnVoltageChanged(object sender, EventArgs e)
		{
			var value = adjustControlVoltage.Value;
			// The double voltage is compared with a 0.0001 tolerance, so a move of 0.00005 leaves
			// TestVoltage alone; voltage changes do not raise ValuesChanged.
			if (Math.Abs(value - measurement.TestVoltage) > 0.0001)
				measurement.TestVoltage = value;
		}

		private void OnVoltageOffsetChanged(object sender, EventArgs e)
		{
			if (measurement == null)
				return;
			// The cast to short drops any fraction before the comparison, so 12.7 becomes 12 and a
			// move from 12.2 to 12.7 writes nothing.
			var value = (short)adjustControlVoltageOffset.Value;
			if (value == measurement.VoltageOffset) return;
			measurement.VoltageOffset = value;
			ValuesChanged();
		}

		private void OnVoltageGainChanged(object sender, EventArgs e)
		{
			if (measurement == null)
				return;
			var value = (float)adjustControlVoltageGain.Value;
			if (value == measurement.VoltageGain) return;
			measurement.VoltageGain = value;
			ValuesChanged();
		}

		private void OnCurrentOffsetChanged(object sender, EventArgs e)
		{
			if (measurement == null)
				return;
			var value = (short)adjustControlCurrentOffset.Value;
			if (value == measurement.CurrentOffset) return;
			measurement.CurrentOffset = value;
			ValuesChanged();
		}

		private void OnCurrentGainChanged(object sender, EventArgs e)
		{
			if (measurement == null)
				return;
			var value = (float)adjustControlCurrentGain.Value;
			if (value == measurement.CurrentGain) return;
			measurement.CurrentGain = value;
			ValuesChanged();
		}

		/// <summary>
		/// Each reported current is shown in the meter; the frequency argument is not used.
		/// </summary>
		private void OnBatteryCurrentMeasured(int frequency, double current)
		{
			meterControlCurrent.Value = current;
		}
	}
}
