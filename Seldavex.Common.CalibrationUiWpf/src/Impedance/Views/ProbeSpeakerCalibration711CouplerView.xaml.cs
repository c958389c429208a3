/*
 * Wraps a probe-tone speaker calibration in a user control. Activate gets the calibration through
 * the controller, builds a model around it and binds a view model to that model. Deactivate
 * disposes the model and releases the controller. While the control is active, changes to the
 * model's Adjust or Gain raise ValuesChanged, and menu shortcuts either step Adjust or ask the
 * model to recompute Gain.
 */
using System.Windows.Controls;

using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels;
using ZALNERO.Common.CommonTools.MvvmTools.NotifyPropertyChangedExtentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.Views
{
	/// <summary>
	/// Interaction logic for ProbeSpeakerCalibration711CouplerView.xaml
	/// </summary>
	public partial class ProbeSpeakerCalibration711CouplerView : UserControl, ICalibrationControl, IShortcutControl
	{
		private readonly CalibrationController calibrationController = new CalibrationController();

		private ProbeSpeakerCalibration711CouplerModel model;

		public ProbeSpeakerCalibration711CouplerView()
		{
			InitializeComponent();
		}

		public event ValuesChangedDelegate ValuesChanged = () => { };

		public void Activate(IGeneralHardware hardware)
		{
			// If the controller is already active, a second Activate returns early, so the
			// existing model and its subscriptions are kept rather than duplicated.
			if (calibrationController.IsActive) return;

			var calibration = calibrationController.Activate<IProbeSpeakerCalibration>(hardware);
			model = new ProbeSpeakerCalibration711CouplerModel(calibration);
			DataContext = new ProbeSpeakerCalibration711CouplerViewModel(model);

			// Every change to Adjust or Gain is forwarded to ValuesChanged so the host learns that
			// calibration values differ.
			model.Subscribe(() => model.Adjust, (_ => ValuesChanged()), false);
			model.Subscribe(() => model.Gain, (_ => ValuesChanged()), false);
		}

		public void Deactivate()
		{
			if (model != null) model.Dispose();
			// The model is cleared so that Navigate and AdjustChange do nothing after
			// deactivation.
			model = null;
			DataContext = null;

			calibrationController.Deactivate();
		}

		public void Navigate(bool goForward)
		{
			// Both directions recalculate the gain, because goForward is not used.
			if (model != null) model.CalculateGain();
		}

		public void AdjustChange(int step)
		{
			// Each step moves Adjust by 0.1, so a step of -3 lowers it by 0.3.
			if (model != null) model.Adjust += (0.1 * step);
		}

		public override string ToString() {
			return "Probe Tone Speaker";
		}
	}
}
