/*
 * Runs a wideband calibration that steps through a sequence of tubes and plots the resulting error
 * curves. The injected view model's model owns the running flag, which also drives the wait
 * cursor. Activate boots the impedance hardware, gets the measurement from the model and hooks its
 * end, status and pause events. On each pause the user is asked to insert the next tube, and the
 * measurement then continues or stops. When the measurement ends, the infant and adult error
 * curves are drawn and success or failure is reported. Status text is added to the model's log
 * through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Threading;

using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels;
using ZALNERO.Common.CommonTools.MvvmTools.NotifyPropertyChangedExtentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.IaGraph;
using ZALNERO.Common.IaGraph.Curves;
using ZALNERO.Common.CommonWpfTools.Extentions;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.Views
{
	public partial class WidebandCalibrationView : ICalibrationControl
	{
		private readonly Color[] curveColors;
		private readonly IList<Curve> curves;
		private IWideBandCalibration2 measurement;
		private readonly WidebandCalibrationModel model;

		public event ValuesChangedDelegate ValuesChanged = () => { };

		public WidebandCalibrationView(WidebandCalibrationViewModel viewModel)
		{
			DataContext = viewModel;
			model = viewModel.Model;
			// The cursor follows IsRunning: it shows the wait cursor while a run is in progress
			// and the default cursor otherwise.
			model.SubscribeInvoked(() => model.IsRunning, isRunning => Cursor = isRunning ? Cursors.Wait : null, true);

			InitializeComponent();

			curves = new List<Curve>();
			// CreateCurve cycles through this palette, so with nine colors the tenth curve reuses
			// the first one.
			curveColors = new[]
			{
				(Color)ColorConverter.ConvertFromString("#4D4D4D"),
				(Color)ColorConverter.ConvertFromString("#5DA5DA"),
				(Color)ColorConverter.ConvertFromString("#FAA43A"),
				(Color)ColorConverter.ConvertFromString("#60BD68"),
				(Color)ColorConverter.ConvertFromString("#F17CB0"),
				(Color)ColorConverter.ConvertFromString("#B2912F"),
				(Color)ColorConverter.ConvertFromString("#B276B2"),
				(Color)ColorConverter.ConvertFromString("#DECF3F"),
				(Color)ColorConverter.ConvertFromString("#F15854")
			};
		}

		public void Activate(IGeneralHardware hardware)
		{
			HardwareHelper.BootImpedance();
			measurement = model.Activate(hardware);
			measurement.EndMeasurement += OnEndMeasurement;
			measurement.OnUpdateStatus += OnNewStatus;
			measurement.CalibrationPaused += MeasurementOnCalibrationPaused;
			InitChart();
		}

		public void Deactivate() 
		{
			model.Deactivate();
			// Measurement stays null if Activate never ran, so handlers are only removed when they
			// were added.
			if (measurement != null)
			{
				measurement.EndMeasurement -= OnEndMeasurement;
				measurement.OnUpdateStatus -= OnNewStatus;
				measurement.CalibrationPaused -= MeasurementOnCalibrationPaused;
			}

			model.IsRunning = false;
		}

		public override string ToString() {
			return "Wideband Tympanometry";
		}

		private void OnEndMeasurement(int errorCode) 
		{
			// The flag is cleared before any UI work, so a repeated end event, or one that arrives
			// after a stop, returns here.
			if (!model.IsRunning) return;
			model.IsRunning = false;

			Dispatcher.BeginInvoke(() =>
			{
				try
				{
					if (measurement == null) return;

					var infant = measurement.InfantResult;
					var adult = measurement.AdultResult;

					OnNewStatus($"Max acceptable error: {measurement.MaxAcceptableError:N2}");
					model.Log.Add($"Max error, infant: {infant.MaxError:N3}");
					model.Log.Add($"Max error, adult: {adult.MaxError:N3}");
					// The chart is cleared so that color indexes start at zero again. Infant
					// curves are added before adult ones, so the colors continue across both sets.
					InitChart();
					foreach (var points in infant.Errors) AddCurveData(points);
					foreach (var points in adult.Errors) AddCurveData(points);

					// A failed calibration shows the error view and does not raise ValuesChanged;
					// only a successful one tells the host that the values changed.
					if (!measurement.IsSuccess)
					{
						MessageBoxMaster.ShowCustom(new WidebandErrorMessageView(model), Properties.Resources.CalibrationFailed, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
						OnNewStatus(Properties.Resources.CalibrationFailed);
					}
					else
					{
						ValuesChanged();
						OnNewStatus(Properties.Resources.CalibrationCompleted);
					}
				}
				finally
				{
					// The flag is cleared again here so that an exception while drawing still
					// leaves the view out of the running state.
					model.IsRunning = false;
				}
			});
		}

		private void OnStartClick(object sender, EventArgs e)
		{
			// A run can only start at the first tube; while Tube is non-zero, the click is
			// ignored.
			if (measurement.Tube != 0) return;

			ClearStatus();
			InitChart();

			try
			{
				Start();	
			}
			catch (NotCalibratedException)
			{
				// Nothing runs, so the run that Start marked is cleared.
				model.IsRunning = false;
				MessageBoxMaster.Show(Properties.Resources.WbtClickNotCalibrated, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None);
			}
		}

		private void Start()
		{
			// IsRunning is set before Start so that the pause and end events raised by the
			// measurement pass their IsRunning guards.
			model.IsRunning = true;
			measurement.Start();
		}

		private void Stop()
		{
			measurement.Reset();
			model.IsRunning = false;
			measurement.Stop();
		}

		private bool ShowInsertTube()
		{
			// Tube is shown plus one, so with Tube 1 the user is asked for tube 2. The method
			// returns true only when the user clicks OK.
			var result = MessageBoxMaster.Show(string.Format(Properties.Resources.PlaceProbeInTubeN, (measurement.Tube + 1)), "Next tube", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.None);
			return result == System.Windows.MessageBoxResult.OK;
		}

		private void AddCurveData(IEnumerable<Point2D> points)
		{
			var curve = CreateCurve();

			foreach (Point2D point in points)
			{
				curve.XData.Add(point.X);
				curve.YData.Add(point.Y);
			}

			chart.Curves.Add(curve);
		}

		private void InitChart()
		{
			chart.Curves.Clear();
			curves.Clear();
		}

		private LineCurve CreateCurve()
		{
			LineCurve curve = new LineCurve();
			curves.Add(curve);
			// The index of the newly added curve picks its color, wrapping modulo the palette
			// length. For example, the eleventh curve (index 10) gets the color at index 1.
			curve.Color = curveColors[curves.IndexOf(curve) % curveColors.Length];
			return curve;
		}

		private void MeasurementOnCalibrationPaused()
		{
			// Prevent a GUI message getting through before the previous GUI message has fully executed.
			Thread.Sleep(100);

			// IsRunning is checked here and again inside the dispatched work, because a stop can
			// happen between the two checks.
			if (!model.IsRunning) return;

			Dispatcher.BeginInvoke(() =>
			{ 
				if (!model.IsRunning || measurement == null)
				{
					// The null-coalescing fallback keeps a missing resource string from being
					// added to the log as null.
					OnNewStatus(Properties.Resources.CalibrationStopped ?? "");
					Stop();
				}
				else
				{
					try
					{
						if (ShowInsertTube()) measurement.Continue();
						else Stop();
					}
					catch (NotCalibratedException)
					{
						Stop();
						MessageBoxMaster.Show(Properties.Resources.WbtClickNotCalibrated, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None);
					}
				}
			});
		}

		private void OnNewStatus(string status) 
		{
			// The log update is dispatched, so this method can be called from measurement event
			// threads. The viewer then scrolls to show the newest line.
			Dispatcher.BeginInvoke(() => 
			{ 
				model.Log.Add(status);
				logScrollViewer.ScrollToEnd();
			});
		}	

		private void ClearStatus()
		{
			// Clearing is queued on the dispatcher as well, so it stays in order with log
			// additions queued earlier.
			Dispatcher.BeginInvoke(() =>
			{
				model.Log.Clear();
			});
		}
	}
}
