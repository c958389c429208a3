/*
 * A single-side tube calibration panel that runs a frequency sweep and plots the measured levels
 * as a line curve. The constructor fills the type list with that side's in-situ and SPL
 * transducers. Activate gets the tube calibration through the controller, lists the output
 * transducers the hardware supports, hooks the measurement events, sets the reference transducer
 * and lays out the frequency axis. During a sweep OnNewMeasurement writes points into curveData,
 * and at the end SetCurveData reloads the stored calibration curve. Changing the type and
 * deactivating both stop and save first.
 */
using System.Linq;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.IaGraph.Curves;
using Seldavex.Common.CalibrationUiWpf.Properties;
using Seldavex.Common.CalibrationUiWpf.ValueHandlers;

namespace Seldavex.Common.CalibrationUiWpf.HitRem
{
	public partial class TubeCalibration : ICalibrationControl
	{
		private ITubeCalibration measurement;
		private readonly CalibrationController calibrationController = new CalibrationController();
		private readonly LineCurve lineCurve = new LineCurve();
		private readonly string title;
		private readonly bool leftSide;
		/// <summary>
		/// This is the default upper plot bound; Activate replaces it with the measurement's stop
		/// frequency.
		/// </summary>
		private int stopFrequency = 10000;
		private int dataCount;
		/// <summary>
		/// ClearData assigns one new list to both this field and lineCurve.YData, and the handlers
		/// write into curveData before calling TriggerUpdate.
		/// </summary>
		private List<double> curveData;
		private IList<double> frequencyData;

		public TubeCalibration(IsLeftSideHandler leftSide)
		{
			InitializeComponent();
			this.leftSide = (bool)leftSide;
			graph.Curves.Add(lineCurve);
			comboBoxType.Items.Clear();
			if ((bool)leftSide)
			{
				comboBoxType.Items.Add(InputTransducer.TubeLeftInsitu);
				comboBoxType.Items.Add(InputTransducer.TubeLeftSpl);
				title = Properties.Resources.HitRem_TubeLeft;
			}
			else
			{
				comboBoxType.Items.Add(InputTransducer.TubeRightInsitu);
				comboBoxType.Items.Add(InputTransducer.TubeRightSpl);
				title = Properties.Resources.HitRem_TubeRight;
			}
			curveData = lineCurve.YData.ToList();
		}

		public void Activate(IGeneralHardware hardware)
		{
			measurement = calibrationController.Activate<ITubeCalibration>(hardware);
			comboBoxOutput.Items.Clear();
			AddIfSupported(hardware, OutputTransducer.Telephone);
			AddIfSupported(hardware, OutputTransducer.External1);
			AddIfSupported(hardware, OutputTransducer.External2);
			AddIfSupported(hardware, OutputTransducer.TubeLeft);
			AddIfSupported(hardware, OutputTransducer.TubeRight);
			// With no selection, External1 is chosen if the hardware supports it, else the first
			// item. Otherwise OnOutputChanged is called directly so the kept selection reaches the
			// new measurement object.
			if (comboBoxOutput.SelectedIndex == -1)
			{
				if (comboBoxOutput.Items.Contains(OutputTransducer.External1))
					comboBoxOutput.SelectedItem = OutputTransducer.External1;
				else
					comboBoxOutput.SelectedIndex = 0;
			}
			else OnOutputChanged(null, null);
			measurement.NewMeasurement += OnNewMeasurement;
			measurement.EndMeasurement += OnEndMeasurement;
			measurement.RefenceTransducer = leftSide ? InputTransducer.LeftRef : InputTransducer.RightRef;
			// The frequencies become doubles for the x axis, and their count sets the length of
			// every list ClearData builds.
			var frequencyArray = measurement.Frequencies.Select(value => (double) value).ToArray();
			dataCount = frequencyArray.Length;
			lineCurve.XData = frequencyData = frequencyArray;
			stopFrequency = measurement.StopFrequency;
			graph.XAxis.Max = stopFrequency;
			ClearData();
			// With no type selected the first one is chosen; otherwise OnTypeChanged runs directly
			// to apply the current type to this measurement object.
			if (comboBoxType.SelectedIndex == -1) 
				comboBoxType.SelectedIndex = 0;
			else OnTypeChanged(null, null);
		}

		private void AddIfSupported(IGeneralHardware hardware, OutputTransducer outputTransducer)
		{
			// The feature key is the enum's full type name, a dot and the member name, for example
			// the namespace-qualified OutputTransducer followed by ".External1".
			var fullFeatureString = typeof(OutputTransducer).FullName + "." + outputTransducer;
			if (hardware.GetFeatureSupported(fullFeatureString))
				comboBoxOutput.Items.Add(outputTransducer);
		}

		public void Deactivate()
		{
			if (measurement != null)
			{
				measurement.NewMeasurement -= OnNewMeasurement;
				measurement.EndMeasurement -= OnEndMeasurement;
				Stop();
				measurement.Save();
			}
			measurement = null;
            calibrationController.Deactivate();
		}

		public event ValuesChangedDelegate ValuesChanged;

		public override string ToString() { return title; }

		private void OnNewMeasurement(int frequency, double referenceLevel, double measuredLevel)
		{
			// Only points from 100 up to stopFrequency are stored. The point's index in
			// measurement.Frequencies is the curve index, and 0 is used once measurement has been
			// cleared.
			if (frequency >= 100 && frequency <= stopFrequency)
				curveData[measurement?.Frequencies.IndexOf(frequency) ?? 0] = measuredLevel;

			// New curve display
			if (frequency == stopFrequency)
				Dispatcher.BeginInvoke(() => lineCurve.TriggerUpdate());
		}

		private void OnEndMeasurement(int errorCode)
		{
			// This work is posted to the dispatcher because it touches the buttons and the curve.
			Dispatcher.BeginInvoke(() =>
				{
					buttonStart.IsEnabled = true;
					SetCurveData();
					ValuesChanged?.Invoke();
					buttonDeleteLocal.IsEnabled = measurement?.IsLocalData ?? false;
				});
		}

		private void Stop()
		{
			measurement?.Stop();
			SetCurveData();
			buttonStart.IsEnabled = true;
		}

		private void OnStart(object sender, EventArgs e)
		{
			try
			{
				// The old curve is cleared before the sweep. If Start throws, the stored curve is
				// reloaded, the message is shown, and the start button stays enabled.
				ClearData();
				measurement.Start();
				buttonStart.IsEnabled = false;
			}
			catch (Exception exception)
			{
				SetCurveData();
				MessageBoxMaster.Show(exception.Message);
			}
		}

		private void OnDeleteLocal(object sender, EventArgs e)
		{
			measurement.Stop();
			measurement.DeleteLocalData();
			SetCurveData();
			buttonDeleteLocal.IsEnabled = measurement.IsLocalData;
		}

		private void OnTypeChanged(object sender, EventArgs e)
		{
			// Stop and Save run before MeasuringTransducer changes, so the previous transducer's
			// measurement is ended and saved before the switch.
			var transducer = (InputTransducer)comboBoxType.SelectedItem;
			measurement.Stop();
			measurement.Save();
			measurement.MeasuringTransducer = transducer;
			// The instructions go into the first TextBlock found inside instructionsControl; First
			// throws if there is none.
			var instructions = instructionsControl.FindChildren<TextBlock>().First();
			switch (transducer)
			{
				case InputTransducer.TubeLeftInsitu:
				case InputTransducer.TubeRightInsitu: instructions.Text = Properties.Resources.HitRemInstr_TubeInsitu;
					break;
				case InputTransducer.TubeLeftSpl:
				case InputTransducer.TubeRightSpl: instructions.Text = Properties.Resources.HitRemInstr_TubeSpl;
					break;
			}
			SetCurveData();
		}

		private void SetCurveData()
		{
			if (measurement == null) return;
			ClearData();
			double[] data = measurement.CalibrationCurve;
			if (data != null)
			{
				// Stored values are copied only for frequencies from 100 to stopFrequency, and the
				// rest stay NaN. For example, frequencies 50, 100 and 1000 with a stop of 10000
				// give NaN, data[1] and data[2].
				for (int index = 0; index < dataCount; index++)
				{
					var measurementFrequency = frequencyData[index];
					if (measurementFrequency >= 100 && measurementFrequency <= stopFrequency)
						curveData[index] = data[index];
				}
				lineCurve.TriggerUpdate();
			}
			buttonDeleteLocal.IsEnabled = measurement.IsLocalData;
		}

		private void ClearData()
		{
			lineCurve.YData = curveData = Enumerable.Repeat(double.NaN, dataCount).ToList();
		}

		private void OnOutputChanged(object sender, EventArgs e)
		{
			// GetSelectedItem gets default(OutputTransducer) as its fallback value.
			measurement.OutputTransducer = comboBoxOutput.GetSelectedItem(default(OutputTransducer));
		}
	}
}
