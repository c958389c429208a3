/*
 * Shows and runs a coupler calibration sweep for one hardware device. Activate fetches the
 * calibration interface, fills the output transducer list from the device's supported features,
 * picks the high or low frequency limit table and axis ranges, and draws any stored calibration
 * curve. During a sweep, measurement events write levels into the same list the line curve
 * displays. The 250 Hz level shifts a filled tolerance band, and the end event restores the
 * buttons and redraws the stored curve. Activate must run before the buttons or the combo box are
 * used, because their handlers use the calibration interface it sets.
 */
namespace Seldavex.Common.CalibrationUiWpf.HitRem
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Properties;
    using ZALNERO.Common.CommonTools.CollectionTools;
    using ZALNERO.Common.CommonWpfTools.Extentions;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Common.GeneralHardware.HitRem;
    using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
    using ZALNERO.Common.IaGraph;
    using ZALNERO.Common.IaGraph.Curves;
    using MenuControl;

    public sealed partial class CouplerCalibration : ICalibrationControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Each row is a frequency followed by a lower and an upper offset, and the offsets are
        /// added to the 250 Hz level to form the band. The high frequency table has a 16000 row and
        /// a wider upper offset at 10000.
        /// </summary>
        private static readonly double[][] BaseLimitsLowFrequency = {
                                                                        new[] { 100.0, -2.0, 2.0 },
                                                                        new[] { 2000.0, -2.0, 2.0 },
                                                                        new[] { 4000.0, -3.0, 6.0 },
                                                                        new[] { 10000.0, -3.0, 6.0 }
                                                                    };
        private static readonly double[][] BaseLimitsHighFrequency = {
                                                                         new[] { 100.0, -2.0, 2.0 },
                                                                         new[] { 2000.0, -2.0, 2.0 },
                                                                         new[] { 4000.0, -3.0, 6.0 },
                                                                         new[] { 10000.0, -3.0, 10.0 },
                                                                         new[] { 16000.0, -3.0, 18.0 }
                                                                     };

        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly LineCurve lineCurve = new LineCurve();
        /// <summary>
        /// Built once and reused; Activate and SetLimits only replace its X and Y data.
        /// </summary>
        private readonly FilledCurve limitsCurve = CreateLimitsCurve();

        private ICouplerCalibration couplerCalibration;

        private ImageSource setupImage;

        /// <summary>
        /// Set in Activate from the device's frequency list; ClearData sizes the curve buffer by
        /// it, so Activate must set it before any drawing.
        /// </summary>
        private int dataCount;
        /// <summary>
        /// The same list instance is assigned to the line curve's YData in ClearData, so writing an
        /// element here changes the plotted data directly.
        /// </summary>
        private List<double> curveData;

        private int[] frequencyData;

        private readonly string description;

        private int maxFrequency;
        private double[][] baseLimits;

        public CouplerCalibration(bool explicitFrequencyDependent)
        {
            description = explicitFrequencyDependent ? Properties.Resources.HitRem_CouplerCalibrationFrequencyDependent : Properties.Resources.HitRem_MicTestboxCoupler;
            InitializeComponent();

            // The band gets X values from the larger table up front; Activate replaces them with
            // the table that matches the device.
            var frequencies = BaseLimitsHighFrequency.Select(values => values[0]).ToArray();
            limitsCurve.XData = frequencies;
            limitsCurve.XData2 = frequencies;
            graph.Curves.Add(limitsCurve);
            graph.Curves.Add(lineCurve);
        }

        public ImageSource SetupImage
        {
            get
            {
                return setupImage;
            }
            set
            {
                if (Equals(value, setupImage))
                {
                    return;
                }
                setupImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Order matters: the interface must be set before the combo box handler runs, because that
        /// handler writes the selected transducer into it.
        /// </summary>
        public void Activate(IGeneralHardware hardware)
        {
            couplerCalibration = calibrationController.Activate<ICouplerCalibration>(hardware);

            // Only transducers whose feature key the device reports are offered, so the list is
            // rebuilt on every activation.
            comboBoxOutput.Items.Clear();
            AddIfSupported(hardware, OutputTransducer.Eagle);
            AddIfSupported(hardware, OutputTransducer.Tbs25);
            AddIfSupported(hardware, OutputTransducer.Tbs10NormalLevel);
            AddIfSupported(hardware, OutputTransducer.Tbs10HighLevel);

            // The else branch calls the handler directly, so the transducer and image are applied
            // even when no selection change is raised.
            if (comboBoxOutput.SelectedIndex == -1)
            {
                comboBoxOutput.SelectedIndex = 0;
            }
            else
            {
                comboBoxOutput_SelectedIndexChanged(null, null);
            }
            // Deactivate removes these handlers; Activate adds them again each time, so the two
            // calls have to stay paired.
            couplerCalibration.NewMeasurement += OnNewMeasurement;
            couplerCalibration.EndMeasurement += OnEndMeasurement;

            couplerCalibration.RefenceTransducer = InputTransducer.Eagle;
            couplerCalibration.MeasuringTransducer = InputTransducer.Microphone;

            // Copied once, so indexes in the curve buffer line up with the device's frequency
            // order.
            frequencyData = couplerCalibration.Frequencies.ToArray();
            dataCount = frequencyData.Length;
            lineCurve.XData = frequencyData.Select(value => (double)value).ToArray();

            var highFrequencySupported = hardware.GetFeatureSupported("HighFrequencyHit");
            var lowLevel = hardware.GetFeatureSupported("LowLevelCouplerMicrophone");

            // With high frequency support the band reaches 16000 and the X axis goes to 16000;
            // otherwise both stop at 10000.
            baseLimits = highFrequencySupported ? BaseLimitsHighFrequency : BaseLimitsLowFrequency;
            // The band's frequency points follow the limit table in use, one per row.
            limitsCurve.XData = limitsCurve.XData2 = baseLimits.Select(values => values[0]).ToArray();
            maxFrequency = highFrequencySupported ? 16000 : 10000;
            graph.XAxis.Max = maxFrequency;

            // A device with the low level feature gets a taller, coarser Y range.
            SetupYAxes(lowLevel, graph.YAxis);

            // Draws any calibration curve already stored on the device and enables Delete only if
            // one exists.
            SetCurveData();
        }

        /// <summary>
        /// Labels are joined with spaces in invariant culture, and the first and last labels become
        /// the axis minimum and maximum, for example -12 and 8 in the normal case.
        /// </summary>
        private static void SetupYAxes(bool lowLevel, YAxis yAxis)
        {
            var yAxesLabels = GetYAxesLabels(lowLevel).ToArray();
            yAxis.AxesLabels = string.Join(" ", yAxesLabels.Select(value => value.ToString(CultureInfo.InvariantCulture)));
            yAxis.Min = yAxesLabels.First();
            yAxis.Max = yAxesLabels.Last();
        }

        private static IEnumerable<int> GetYAxesLabels(bool lowLevel)
        {
            if (!lowLevel)
            {
                return EnumerableTools.RangeMinMax(-12, 8, 2);
            }
            return EnumerableTools.RangeMinMax(-5, 25, 5);
        }

        /// <summary>
        /// The feature key is the enum's full type name, a dot and the member name.
        /// </summary>
        private void AddIfSupported(IGeneralHardware hardware, OutputTransducer outputTransducer)
        {
            if (hardware.GetFeatureSupported($"{typeof(OutputTransducer).FullName}.{outputTransducer}"))
            {
                comboBoxOutput.Items.Add(outputTransducer);
            }
        }

        /// <summary>
        /// Handlers are removed before Stop, so no measurement event from the device can write into
        /// the buffer after this point.
        /// </summary>
        public void Deactivate()
        {
            if (couplerCalibration != null)
            {
                couplerCalibration.NewMeasurement -= OnNewMeasurement;
                couplerCalibration.EndMeasurement -= OnEndMeasurement;
            }

            // Runs before the interface is cleared, so ApplyStoppedUi still reads and draws the
            // device's stored curve.
            Stop();

            couplerCalibration = null;
            calibrationController.Deactivate();
        }

        public event ValuesChangedDelegate ValuesChanged;

        public override string ToString()
        {
            return description;
        }

        /// <summary>
        /// Levels outside 100 Hz to the current maximum frequency are dropped, so they never reach
        /// the buffer or the band.
        /// </summary>
        private void OnNewMeasurement(int frequency, double referenceLevel, double measuredLevel)
        {
            if (frequency < 100 || frequency > maxFrequency)
            {
                return;
            }

            // The index comes from the device's frequency list, which matches the order of the
            // buffer created in ClearData.
            curveData[couplerCalibration.Frequencies.IndexOf(frequency)] = measuredLevel;

            switch (frequency)
            {
                // The 250 Hz level is the band's reference. With a level of 3.5, the 100 Hz row
                // becomes 1.5 to 5.5 and the 4000 Hz row becomes 0.5 to 9.5.
                case 250:
                    {
                        SetLimits(measuredLevel);
                        break;
                    }
                case 1000:
                    {
                        Trace.WriteLine($"Measured: {measuredLevel:0.0000}");

                        break;
                    }
                // The line is redrawn only when the top frequency arrives, so points from a sweep
                // appear together at its end.
                default:
                    if (frequency == maxFrequency)
                    {
                        lineCurve.TriggerUpdate();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs its work through the control's dispatcher, then tells listeners through
        /// ValuesChanged that the stored values may have changed.
        /// </summary>
        private void OnEndMeasurement(int errorCode)
        {
            Dispatcher.BeginInvoke(() =>
                {
                    ApplyStoppedUi();
                    ValuesChanged?.Invoke();
                });
        }

        /// <summary>
        /// Null-conditional, so Deactivate can call it without an active calibration.
        /// </summary>
        private void Stop()
        {
            couplerCalibration?.Stop();
            ApplyStoppedUi();
        }

        private void ApplyStoppedUi()
        {
            buttonStart.IsEnabled = true;
            SetCurveData();
        }

        private void buttonStart_Click(object sender, EventArgs e)
        {
            try
            {
                // Blanks the curve so leftover points don't mix with the new sweep.
                ClearData();

                couplerCalibration.Start();
                // Start and Delete stay disabled until the end event or Stop runs ApplyStoppedUi.
                buttonDelete.IsEnabled = buttonStart.IsEnabled = false;
            }
            catch (Exception exception)
            {
                // If Start throws, the buttons and the stored curve are restored before the
                // message is shown.
                ApplyStoppedUi();
                MessageBoxMaster.Show(exception.Message);
            }
        }

        /// <summary>
        /// Alpha 128 makes the band half transparent so the line curve stays visible over it.
        /// </summary>
        private static FilledCurve CreateLimitsCurve()
        {
            var color = Colors.LightGreen;
            color.A = 128;
            return new FilledCurve { Color = color };
        }

        /// <summary>
        /// Stored points are read at the same index as frequencyData, and only points from 100 Hz
        /// to the maximum are shown. The 250 Hz point is kept as the band reference; without one
        /// the reference stays NaN, and so do the band's limits.
        /// </summary>
        private void SetCurveData()
        {
            ClearData();
            var data = couplerCalibration?.CalibrationCurve;
            buttonDelete.IsEnabled = data != null;
            if (data == null)
            {
                return;
            }
            double reference = double.NaN;
            for (var i = 0; i < dataCount; i++)
            {
                var frequency = frequencyData[i];
                if (frequency >= 100 && frequency <= maxFrequency)
                {
                    curveData[i] = data[i];
                }

                if (frequency == 250)
                {
                    reference = data[i];
                }
            }

            SetLimits(reference);
        }

        private void ClearData()
        {
            lineCurve.YData = curveData = Enumerable.Repeat(double.NaN, dataCount).ToList();
        }

        /// <summary>
        /// The limits are computed on the caller's thread and assigned through BeginInvoke, because
        /// OnNewMeasurement also calls this method.
        /// </summary>
        private void SetLimits(double reference)
        {
            var limits = CorrectLimits(reference).ToArray();
            this.BeginInvoke(() =>
                {
                    // Lower limits go to YData and upper limits to YData2; the fill is drawn
                    // between them.
                    limitsCurve.YData = limits.Select(values => values[0]).ToList();
                    limitsCurve.YData2 = limits.Select(values => values[1]).ToList();
                });
        }

        /// <summary>
        /// Returns one pair per row of the active table, so the count matches the band's X data set
        /// from the same table.
        /// </summary>
        private IEnumerable<double[]> CorrectLimits(double reference)
        {
            return baseLimits.Select(baseLimit => new[] { baseLimit[1] + reference, baseLimit[2] + reference });
        }

        private void comboBoxOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection the value is Unknown, which GetImage maps to no image.
            var outputTransducer = comboBoxOutput.GetSelectedItem(OutputTransducer.Unknown);
            couplerCalibration.OutputTransducer = outputTransducer;
            SetupImage = GetImage(outputTransducer);
        }

        /// <summary>
        /// Both TBS10 levels share one setup picture. Any value not listed throws.
        /// </summary>
        private static ImageSource GetImage(OutputTransducer outputTransducer)
        {
            switch (outputTransducer)
            {
                case OutputTransducer.Eagle:
                    return ResourceLibrary.GetImage("Coupler Internal Eagle.JPG");
                case OutputTransducer.Tbs25:
                    return ResourceLibrary.GetImage("Coupler TBS25.JPG");
                case OutputTransducer.Tbs10NormalLevel:
                case OutputTransducer.Tbs10HighLevel:
                    return ResourceLibrary.GetImage("Coupler TBS10.JPG");
                case OutputTransducer.Unknown:
                    return null;
                default:
                    throw new ArgumentException(nameof(outputTransducer));
            }
        }

        /// <summary>
        /// Clears the device's stored curve first, so the redraw finds none, blanks the plot and
        /// disables Delete.
        /// </summary>
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            couplerCalibration.CalibrationCurve = null;
            SetCurveData();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
