/*
 * Shows a live microphone test. Activate gets the test through the controller, wraps it in a
 * MicrophoneTestModel set as the data context, and starts it. Deactivate disposes the model before
 * it releases the controller and clears the reference, so it must follow Activate.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.HitRem.Models;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.HitRem.Views
{
	public partial class MicrophoneTestView : ICalibrationControl
	{
		/// <summary>
		/// The handler starts empty, and this panel never raises ValuesChanged.
		/// </summary>
		public event ValuesChangedDelegate ValuesChanged = () => { };

		public MicrophoneTestView()
		{
			InitializeComponent();
		}

		public void Activate(IGeneralHardware hardware)
		{
			measurement = calibrationController.Activate<IMicrophoneTest>(hardware);
			DataContext = microphoneTestModel = new MicrophoneTestModel(measurement);
			measurement.Start();
		}

		public void Deactivate()
		{
			microphoneTestModel.Dispose();
		    calibrationController.Deactivate();
			measurement = null;
		}

		public override string ToString() { return "Microphone test"; }

		private IMicrophoneTest measurement;
		private MicrophoneTestModel microphoneTestModel;
		private readonly CalibrationController calibrationController = new CalibrationController();
	}
}
