/*
 * Records and shows pre-recorded microphone data for one ear. A combo box chooses between in-situ
 * and SPL transducers, Start runs a sweep, Delete removes the stored data, and a graph shows the
 * result. Activate fetches IPreRecordedDataCalibration from the CalibrationController, subscribes
 * to sweep and end events, and sizes the curve from the measurement's frequency list. During a
 * sweep each reported point is written into curveData, the same list the curve draws from. When
 * the sweep ends, on Stop, or on a new selection, the curve is rebuilt from the measurement's
 * stored data, with points below 100 Hz or above the stop frequency left as gaps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using Seldavex.Common.CalibrationUiWpf.ValueHandlers;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.IaGraph.Curves;

namespace Seldavex.Common.CalibrationUiWpf.HitRem
{
    public partial class PreRecordedCoupler : ICalibrationControl
    {
        #region Fields

        private IPreRecordedDataCalibration measurement;
        private readonly string title;
        private readonly CalibrationController calibrationController = new CalibrationController();
        /// <summary>
        /// The single curve on the graph; its YData is the curveData list.
        /// </summary>
        private readonly LineCurve lineCurve = new LineCurve();
        /// <summary>
        /// Number of measurement frequencies, set in Activate; ClearData sizes curveData by it.
        /// </summary>
        private int dataCount;
        /// <summary>
        /// Holds one value per entry of measurement.Frequencies, in the same order; NaN marks a
        /// point with no data.
        /// </summary>
        private List<double> curveData;
        /// <summary>
        /// Upper frequency limit taken from the measurement in Activate; points above it stay NaN.
        /// </summary>
        private int stopFrequency;

        #endregion Fields

        #region Events
        public event ValuesChangedDelegate ValuesChanged = () => { };
        #endregion Events

        #region Constructors
        /// <summary>
        /// The side decides which two transducers the combo box offers, the curve colour (blue
        /// left, red right) and the title.
        /// </summary>
        public PreRecordedCoupler(IsLeftSideHandler leftSide)
        {
            InitializeComponent();
            comboBoxType.Items.Clear();
            graph.Curves.Add(lineCurve);

            if ((bool)leftSide)
            {
                comboBoxType.Items.Add(InputTransducer.MicrophonePreRecordedInsituLeft);
                comboBoxType.Items.Add(InputTransducer.MicrophonePreRecordedSplLeft);
                lineCurve.Color = Colors.Blue;
                title = Properties.Resources.HitRem_PreRecLeft;
            }
            else
            {
                comboBoxType.Items.Add(InputTransducer.MicrophonePreRecordedInsituRight);
                comboBoxType.Items.Add(InputTransducer.MicrophonePreRecordedSplRight);
                lineCurve.Color = Colors.Red;
                title = Properties.Resources.HitRem_PreRecRight;
            }
        }

        #endregion Constructors

        #region Operations

        public void Activate(IGeneralHardware hardware)
        {
            measurement = calibrationController.Activate<IPreRecordedDataCalibration>(hardware);
            measurement.NewSweepMeasurement += measurement_NewSweepMeasurement;
            measurement.EndMeasurement += measurement_EndMeasurement;
            // Frequencies are converted to doubles for the curve's x data, and their count fixes
            // the size of every curveData list.
            double[] frequencies = measurement.Frequencies.Select(value => (double)value).ToArray();
            dataCount = frequencies.Length;
            lineCurve.XData = frequencies;
            graph.XAxis.Max = stopFrequency = measurement.StopFrequency;
            ClearData();
            // Nothing is selected on the first activation, so the first entry is selected.
            // Otherwise the existing selection is reapplied by calling the handler directly, which
            // sends the transducer to the new measurement and loads its curve.
            if (comboBoxType.SelectedIndex == -1)
            {
                comboBoxType.SelectedIndex = 0;
            }
            else
            {
                comboBoxType_SelectedIndexChanged(null, null);
            }
            buttonStart.IsEnabled = true;
        }

        private void measurement_NewSweepMeasurement(int frequency, double referenceLevel, double measuredLevel)
        {
            // Points outside 100 Hz to stopFrequency are dropped. Kept ones are stored as measured
            // minus reference, e.g. 88.5 measured against 94.0 reference gives -5.5 at that
            // frequency's index.
            if (frequency >= 100 && frequency <= stopFrequency)
            {
                curveData[measurement.Frequencies.IndexOf(frequency)] = measuredLevel - referenceLevel;
            }

            // The redraw is queued on the control's Dispatcher.
            Dispatcher.BeginInvoke(() =>
            {
                lineCurve.TriggerUpdate();
            });
        }

        private void measurement_EndMeasurement(int errorCode)
        {
            // After a sweep the live values are replaced by the stored pre-recorded data, Start is
            // enabled again and listeners are told of the change.
            Dispatcher.BeginInvoke(() =>
            {
                buttonStart.IsEnabled = true;
                SetCurveData();
                ValuesChanged();
            });
        }


        public void Deactivate()
        {
            // Unsubscribes first; Stop then reloads the stored curve before the controller is
            // deactivated.
            measurement.NewSweepMeasurement -= measurement_NewSweepMeasurement;
            measurement.EndMeasurement -= measurement_EndMeasurement;
            Stop();
            calibrationController.Deactivate();
        }

        public override string ToString()
        {
            return title;
        }

        #endregion Operations

        #region Event handlers

        /// <summary>
        /// Shared by Deactivate, Delete and a selection change: stops the sweep, shows the stored
        /// data and re-enables Start.
        /// </summary>
        private void Stop()
        {
            measurement.Stop();
            SetCurveData();
            buttonStart.IsEnabled = true;
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing before Start means the graph shows only points from the new sweep as
                // they arrive.
                ClearData();
                measurement.Start();
                // Start stays enabled when Start throws, so the user can try again.
                buttonStart.IsEnabled = false;
            }
            catch (Exception exception)
            {
                // On failure the stored data is shown again in place of the cleared curve.
                SetCurveData();
                MessageBoxMaster.Show(exception.Message);
            }
        }

        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // After deleting, Stop reloads the curve from the measurement, and ValuesChanged
            // reports the change.
            measurement.DeletePreRecordedData();
            Stop();
            ValuesChanged();
        }

        private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any running sweep is stopped before the transducer changes.
            Stop();
            InputTransducer inputTransducer = (InputTransducer)comboBoxType.SelectedItem;
            measurement.InputTransducer = inputTransducer;

            // Instructions depend only on in-situ versus SPL; the side is already fixed by the
            // items the constructor added.
            switch (inputTransducer)
            {
                case InputTransducer.MicrophonePreRecordedInsituLeft:
                case InputTransducer.MicrophonePreRecordedInsituRight:
                    instructionsControl.Text = Properties.Resources.HitRemInstr_PreMeasuredInsitu;
                    break;

                case InputTransducer.MicrophonePreRecordedSplLeft:
                case InputTransducer.MicrophonePreRecordedSplRight:
                    instructionsControl.Text = Properties.Resources.HitRemInstr_PreMeasuredSpl;
                    break;
            }
            SetCurveData();
        }

        private void SetCurveData()
        {
            ClearData();
            double[] data = measurement.PreRecordedData;
            // With no stored data the curve stays all NaN and draws nothing.
            if (data == null)
            {
                return;
            }
            measurement.Frequencies.ForEach((frequency, i) =>
            {
                // data is read by the same index as Frequencies; entries below 100 Hz or above
                // stopFrequency become NaN gaps.
                curveData[i] = frequency >= 100 && frequency <= stopFrequency ? data[i] : double.NaN;
            });
            lineCurve.TriggerUpdate();
        }

        private void ClearData()
        {
            // One new list is given to both curveData and the curve's YData, so later writes to
            // curveData change the drawn curve directly.
            lineCurve.YData = curveData = Enumerable.Repeat(double.NaN, dataCount).ToList();
        }
        #endregion Event handlers
    }
}
