/*
 * Shows a live ear-volume test. Activate starts the measurement at the chosen frequency and
 * subscribes to volume readings, and also to phase readings when the hardware reports support for
 * that feature. Readings arrive through events and are pushed to the meter, the labels and a
 * status light on the dispatcher. Changing the frequency while the measurement runs restarts it at
 * the new value. Deactivate unhooks the handlers and releases the controller.
 */
using System;
using System.Windows.Media;

using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
	public partial class VolumeTest : ICalibrationControl
	{
		/// <summary>
		/// These are the frequencies offered in the frequency box. The first one is also passed to
		/// GetSelectedItem as the default.
		/// </summary>
		private static readonly int[] StandardFrequencies = { 226, 678, 800, 1000, 1300, 2000 };

		private readonly CalibrationController calibrationController = new CalibrationController();

		private IVolumeTest measurement;
		private bool phaseSupported;

		public event ValuesChangedDelegate ValuesChanged = () => { };

		public VolumeTest(bool multiFrequency=true)
		{
			InitializeComponent();
			// In single-frequency mode the box is left empty and hidden.
			if (multiFrequency) 
			{
				foreach (int frequency in StandardFrequencies)
					comboBoxFrequency.Items.Add(frequency);
				comboBoxFrequency.SelectedIndex = 0;
			}
			comboBoxFrequency.SetVisible(multiFrequency);
		}

		public void Activate(IGeneralHardware hardware)
		{
			measurement = calibrationController.Activate<IVolumeTest>(hardware);
			measurement.EarVolumeMeasurement += OnEarVolumeMeasurement;
			// The flag is remembered so that Deactivate only removes the phase handler when it was
			// added.
			phaseSupported = hardware.GetFeatureSupported("IVolumeTest.PhaseMeasurement");
			if (phaseSupported) measurement.PhaseMeasurement += OnPhaseMeasurement;
			labelPhase.SetVisible(phaseSupported);

			measurement.Frequency = comboBoxFrequency.GetSelectedItem(StandardFrequencies[0]);
			measurement.Start();
		}

		public void Deactivate()
		{
			measurement.EarVolumeMeasurement -= OnEarVolumeMeasurement;
			if (phaseSupported) measurement.PhaseMeasurement -= OnPhaseMeasurement;
			calibrationController.Deactivate();
			measurement = null;
		}

		public override string ToString() {
			return "Volume Test";
		}

		private void OnEarVolumeMeasurement(double volume, double dtft, ProbeStatus probeStatus) 
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				meterControl1.Value = volume;
				labelDtft.Content = dtft;
				// The three placement problems share one color, and any status not listed leaves
				// the light unchanged.
				switch (probeStatus)
				{
					case ProbeStatus.TooHigh:
					case ProbeStatus.TooLow:
					case ProbeStatus.TooFar:
						statusLed.Background = new SolidColorBrush(Colors.Yellow);
						break;
					case ProbeStatus.Good:
						statusLed.Background = new SolidColorBrush(Colors.Green);
						break;
					case ProbeStatus.NotSeated:
						statusLed.Background = new SolidColorBrush(Colors.Blue);
						break;
					case ProbeStatus.NotDefined:
						statusLed.Background = new SolidColorBrush(Colors.White);
						break;
				}
			}));
		}

		private void OnPhaseMeasurement(double phase) 
		{
			Dispatcher.BeginInvoke(new Action(() =>
			{
				labelPhase.Content = phase;
			}));
		}
		
		private void comboBoxFrequency_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// Selection changes are ignored before activation, while the measurement is stopped,
			// or when nothing is selected. This includes the initial selection made in the
			// constructor.
			if (measurement == null || !measurement.Running || comboBoxFrequency.SelectedItem == null) return;
			// The measurement is stopped, the frequency is changed and the measurement is started
			// again, so the new frequency takes effect.
			measurement.Stop();
			measurement.Frequency = (int)comboBoxFrequency.SelectedItem;
			measurement.Start();
		}
	}
}
