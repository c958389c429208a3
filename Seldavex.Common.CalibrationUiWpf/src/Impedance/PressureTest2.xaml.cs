/*
 * Shows a live pressure test: pressure readings are plotted against elapsed time together with the
 * requested target, and once the pressure has held near the target a sliding linear fit gives a
 * leak figure. Activate obtains the measurement from the calibration controller, subscribes to its
 * readings and starts a stopwatch that timestamps every reading and target change; Deactivate
 * undoes this. Each reading goes through measurement_NewMeasurement to the UI thread, where the
 * time axis scrolls, both curves grow and the pressure and leak labels update. The target and
 * ventilate buttons send new set-points and restart the leak measurement.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.IaGraph;
using ZALNERO.Common.IaGraph.Curves;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    public partial class PressureTest2 : UserControl, ICalibrationControl
    {
        /// <summary>
        /// Ordered to match the pump speed combo box entries by index; Activate selects index 3,
        /// which is Normal.
        /// </summary>
        static readonly TympPumpSpeed[] PumpSpeeds = new[] {TympPumpSpeed.VeryFast, TympPumpSpeed.VerySlow, TympPumpSpeed.Slow, TympPumpSpeed.Normal, TympPumpSpeed.Fast};
        private IPressureTest measurement;
        private const double TimeScale = 1e3;
        /// <summary>
        /// Time and pressure samples since the pressure settled near the target; the two queues are
        /// enqueued, cleared and dequeued together so their entries stay paired for the fit.
        /// </summary>
        private readonly Queue<double> pressureHistoryX = new Queue<double>();
        private readonly Queue<double> pressureHistoryY = new Queue<double>();
        /// <summary>
        /// Time in seconds at which the pressure first came within 5 of the target, or NaN until
        /// then after each target change; while NaN the leak label shows '?'.
        /// </summary>
        private double lastInactiveTime = double.NaN;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private int xMax;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly LineCurve pressureCurve = new LineCurve();
        private readonly LineCurve targetCurve = new LineCurve();
        private double lastTarget;
        /// <summary>
        /// Stopwatch time in milliseconds up to which further readings are skipped, so plotted
        /// points are at least about 100 ms apart.
        /// </summary>
        private long lastReading;
        /// <summary>
        /// The labels' initial content from the markup is kept as format strings for the pressure
        /// and leak values.
        /// </summary>
        private readonly string pressureFormat;
        private readonly string leakFormat;
        
        public event ValuesChangedDelegate ValuesChanged = () => { };

        public PressureTest2()
        {
            xMax = 120;
            InitializeComponent();
            pressureFormat = labelPressure.Content.ToString();
            leakFormat = labelLeak.Content.ToString();
            // The time axis starts at 0 and runs to xMax seconds; the pressure axis spans the limit lines below.
            graph.XAxis.Max = xMax;
            graph.YAxis.Min = -800;
            graph.YAxis.Max = 600;
            // Both curves start with a point at the origin, so AddPoint extends a line from time
            // 0.
            pressureCurve.Color = Colors.Black;
            pressureCurve.XData.Add(0);
            pressureCurve.YData.Add(0);
            graph.Curves.Add(pressureCurve);
            targetCurve.Color = Colors.DarkRed;
            targetCurve.XData.Add(0);
            targetCurve.YData.Add(0);
            graph.Curves.Add(targetCurve);
            AddMaxMinLine(600, Colors.Red);
            AddMaxMinLine(550, Colors.Orange);
            AddMaxMinLine(500, Colors.Green);
            AddMaxMinLine(-700, Colors.Green);
            AddMaxMinLine(-750, Colors.Orange);
            AddMaxMinLine(-800, Colors.Red);
        }

        /// <summary>
        /// Draws a horizontal line at the given pressure from time 0 to positive infinity, so it
        /// spans the axis however far the time window scrolls.
        /// </summary>
        private void AddMaxMinLine(double value, Color color)
        {
            LineCurve curve = new LineCurve
                                  {
                                      Color = color,
                                      XData = {0, double.PositiveInfinity}
                                  };
            curve.YData.Add(value);
            curve.YData.Add(value);
            graph.Curves.Add(curve);
        }

        #region IControl Members

        public void Activate(IGeneralHardware hardware)
        {
            measurement = calibrationController.Activate<IPressureTest>(hardware);
            measurement.NewMeasurement += measurement_NewMeasurement;
            // Start resumes the time kept from an earlier activation, since Deactivate only stops
            // the stopwatch.
            stopwatch.Start();
            lastReading = 0;
            var enabled = hardware.GetInterface<IProbeShoulderBoxStatus>().ProbeStatusOn;
            IsEnabled = enabled;
            // With the probe off the control is disabled and the measurement is not started.
            if(!enabled) return;
            measurement.Start();
            lastInactiveTime = double.NaN;
            // When this changes the selection, the selection handler sends Normal to the
            // measurement.
            comboBoxPumpSpeed.SelectedIndex = 3;
            adjustControlTarget.Focus();
            checkBoxExpansionChamber.IsChecked = false;
        }

        /// <summary>
        /// Detaches the reading handler before the controller deactivates the measurement; the
        /// stopwatch is paused, not reset, so time keeps increasing across activations.
        /// </summary>
        public void Deactivate()
        {
            measurement.NewMeasurement -= measurement_NewMeasurement;
            calibrationController.Deactivate();
            measurement = null;
            stopwatch.Stop();
        }

        #endregion

        public override string ToString()
        {
            return "Pressure Test";
        }

        private void comboBoxPumpSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return && Keyboard.Modifiers == ModifierKeys.None)
                adjustControlTarget.Focus();
        }

        /// <summary>
        /// The timestamp is taken here, before the hop to the UI thread, so dispatcher delay does
        /// not shift the plotted time.
        /// </summary>
        private void measurement_NewMeasurement(double pressure)
        {
            var timeStamp = stopwatch.ElapsedMilliseconds;
            Dispatcher.BeginInvoke(new Action(() =>
                                                  {
                                                      // Scrolls the window by 10 s once a reading passes
                                                      // its right end. Example: with axis 0..120, a
                                                      // reading at 120.3 s moves the axis to 10..130,
                                                      // relabels the tick label that sat at 0 as '130' and
                                                      // moves it to 130, and moves the grid line found at
                                                      // 10 to 120. Only one 10 s step is taken per
                                                      // reading.
                                                      if (timeStamp > xMax * TimeScale)
                                                      {
                                                          xMax += 10;
                                                          var graphXMinValue = graph.XAxis.Min;
                                                          graph.XAxis.Min = graphXMinValue + 10;
                                                          graph.XAxis.Max += 10;
                                                          var label = graph.XAxis.Children.OfType<Label>().FirstOrDefault(tickLabel => XAxis.GetPosition(tickLabel) == graphXMinValue);
                                                          if (label != null)
                                                          {
                                                              label.Content = xMax.ToString(CultureInfo.CurrentUICulture);
                                                              XAxis.SetPosition(label, xMax);
                                                          }
                                                          graphXMinValue += 10;
                                                          var line = graph.BackgroundGrid.OfType<Line>().FirstOrDefault(gridLine => XAxis.GetPosition(gridLine) == graphXMinValue);
                                                          if (line != null) XAxis.SetPosition(line, xMax - 10);
                                                      }
                                                      // Scrolling runs for every reading, but plotting is
                                                      // throttled: a reading is used only if later than
                                                      // lastReading, which is then set 100 ms past it.
                                                      if (timeStamp <= lastReading) return;
                                                      var time = timeStamp / TimeScale;
                                                      pressureCurve.AddPoint(time, pressure);
                                                      targetCurve.AddPoint(time, lastTarget);
                                                      lastReading = timeStamp + 100;
                                                      pressureCurve.TriggerUpdate();
                                                      targetCurve.TriggerUpdate();
                                                      labelPressure.Content = string.Format(pressureFormat, pressure);
                                                      // Samples are queued even before settling; the
                                                      // queues are cleared at the moment of settling, so
                                                      // the fit only sees later samples.
                                                      pressureHistoryX.Enqueue(time);
                                                      pressureHistoryY.Enqueue(pressure);
                                                      // Settling is recorded once per target, by the first
                                                      // reading within 5 of it, e.g. target 200 and
                                                      // reading 196.5.
                                                      if (double.IsNaN(lastInactiveTime) && Math.Abs(lastTarget - pressure) < 5)
                                                      {
                                                          lastInactiveTime = time;
                                                          pressureHistoryX.Clear();
                                                          pressureHistoryY.Clear();
                                                      }
                                                      // While lastInactiveTime is NaN the difference is
                                                      // NaN and this comparison is false.
                                                      if ((time - lastInactiveTime) >= 10.0)
                                                      {
                                                          // Fits a line through the queued samples and scales
                                                          // the fit's second result by 10; one oldest pair is
                                                          // then dropped, and since one pair is added per
                                                          // reading, the window keeps the sample count reached
                                                          // at 10 s.
                                                          var leakPerSeconds = Fit.LinearFit(pressureHistoryX, pressureHistoryY).Item2 * 10;
                                                          pressureHistoryX.Dequeue();
                                                          pressureHistoryY.Dequeue();
                                                          labelLeak.Content = string.Format(leakFormat, leakPerSeconds);
                                                          labelLeak.Foreground = leakPerSeconds < 10 ? Brushes.Black : Brushes.DarkRed;
                                                      }
                                                      else
                                                      {
                                                          labelLeak.Content = string.Format(leakFormat, "?");
                                                          labelLeak.Foreground = Brushes.Black;
                                                      }
                                                  }));
        }

        /// <summary>
        /// SelectedIndex is -1 when nothing is selected; otherwise it indexes PumpSpeeds directly.
        /// </summary>
        private void comboBoxPumpSpeed_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = comboBoxPumpSpeed.SelectedIndex;
            if (selected != -1)
            {
                measurement.PumpSpeed = PumpSpeeds[selected];
            }
        }

        /// <summary>
        /// Enter without modifiers applies the typed target, as clicking Set Target does.
        /// </summary>
        private void adjustControlTarget_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return && Keyboard.Modifiers == ModifierKeys.None)
                buttonSetTarget_Click(null, null);
        }

        /// <summary>
        /// A point with the old target at the current time is added first, so the target curve
        /// steps to the new value instead of sloping from the last reading; clearing the settle
        /// time restarts the leak measurement.
        /// </summary>
        private void buttonSetTarget_Click(object sender, RoutedEventArgs e)
        {
            targetCurve.AddPoint(stopwatch.ElapsedMilliseconds / TimeScale, lastTarget);
            measurement.DesiredPressure = lastTarget = adjustControlTarget.Value;
            lastInactiveTime = double.NaN;
        }

        /// <summary>
        /// Ventilates instead of setting a pressure, treating the target as 0; the target curve
        /// steps to 0 and leak measurement restarts as for a new target.
        /// </summary>
        private void buttonGoToZero_Click(object sender, RoutedEventArgs e)
        {
            targetCurve.AddPoint(stopwatch.ElapsedMilliseconds / TimeScale, 0);
            lastTarget = 0;
            measurement.Ventilate();
            lastInactiveTime = double.NaN;
        }

        /// <summary>
        /// IsChecked is a nullable bool; an indeterminate state counts as unchecked.
        /// </summary>
        private void checkBoxExpansionChamber_CheckedChanged(object sender, EventArgs e)
        {
            measurement.UseExpansionChamber = checkBoxExpansionChamber.IsChecked == true;
        }
    }
}
