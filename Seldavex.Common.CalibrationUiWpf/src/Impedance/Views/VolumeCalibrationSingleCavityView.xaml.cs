/*
 * Hosts a single-cavity volume calibration. Activate gets the measurement through the controller
 * and the probe shoulder box status from the hardware. It wraps both in a model that calls back
 * into ValuesChanged and binds a view model to that model. Navigating forward starts a measurement
 * through the view model's start command, but only while the model reports itself enabled.
 * Deactivate signals the completion event and releases the controller.
 */
using System.Threading;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.Views
{
	/// <summary>
	/// Interaction logic for VolumeCalibrationSingleCavityView.xaml
	/// </summary>
	public partial class VolumeCalibrationSingleCavity : ICalibrationControl, IShortcutControl
	{
		private readonly AutoResetEvent measurementComplete = new AutoResetEvent(false);
		private readonly CalibrationController calibrationController = new CalibrationController();

		private VolumeCalibrationSingleCavityViewModel viewModel;

		public VolumeCalibrationSingleCavity()
		{
			InitializeComponent();
		}

		public event ValuesChangedDelegate ValuesChanged = () => { };

		public void Activate(IGeneralHardware hardware)
		{
			var calibrationMeasurement = calibrationController.Activate<IVolumeCalibrationSingleCavity>(hardware);
			var probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
			// The lambda reads ValuesChanged each time it runs, so handlers added after activation
			// are still reached.
			var model = new VolumeCalibrationSingleCavityModel(calibrationMeasurement, probeShoulderBoxStatus, () => ValuesChanged());
			viewModel = new VolumeCalibrationSingleCavityViewModel(model);
			DataContext = viewModel;
		}

		public void Deactivate()
		{
			measurementComplete.Set();
			calibrationController.Deactivate();
		}

		public void Navigate(bool goForward)
		{
			// Navigating backward does nothing.
			if (goForward && viewModel.Model.IsEnabled) viewModel.StartCommand.Execute(null);
		}

		/// <summary>
		/// Adjust shortcuts have no effect on this calibration.
		/// </summary>
		public void AdjustChange(int step)
		{
		}

		public override string ToString() {
			return "Volume Calibration";
		}
	}
}
