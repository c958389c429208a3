/*
 * Builds the WPF parts of an attenuator test screen. SingleInputTest is one row per input: its
 * damping slider writes straight to the input, and the input's meter events are posted to the UI
 * thread. Its FFT box switches the input's spectrum and asks the owning AttenuatorTest to refresh
 * the FFT window. FftView draws one curve per input from the spectra it is handed. MonitorTalkback
 * and MonitorOutputTest do nothing to the hardware until their AttenuatorTest setter is given a
 * test, whose current levels and output they then load.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Seldavex.Common.CalibrationUiWpf.Test.Models;
using Seldavex.Common.CalibrationUiWpf.Test.ViewModels;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.IaGraph;
using ZALNERO.Common.IaGraph.Curves;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
    /// <summary>
    /// One input row of the attenuator test: the input's damping, its level meter, its 25 dB boost (SingleInputModel)
    /// and whether its spectrum is measured (shown in the owner's FFT window). Boost and FFT are offered where the
    /// hardware lets them be set.
    /// </summary>
    public class SingleInputTest : UserControl
    {
        internal readonly CheckBox checkBoxFft = new CheckBox { Content = "FFT", Margin = new Thickness(3), VerticalAlignment = VerticalAlignment.Center };
        private readonly AttenuatorTest owner;
        private readonly IInputAttenuator input;
        private readonly AdjustControl adjustControlDamping = new AdjustControl { Text = "Damping: {0} dB", StepSize = 1, Width = 200 };
        private readonly MeterControl meterControl = new MeterControl { Width = 200 };

        public SingleInputTest(AttenuatorTest owner, IAttenuatorTest attenuatorTest, IInputAttenuator input, bool allChannels, ISupportRequest supportRequest)
        {
            this.owner = owner;
            this.input = input;
            var model = new SingleInputModel(input, supportRequest);
            DataContext = new SingleInputViewModel(model);
            var checkBoxBoost = new CheckBox { Content = "Boost 25 dB", Margin = new Thickness(3), VerticalAlignment = VerticalAlignment.Center };
            // The binding goes through the view model's Model property, so the box reads and
            // writes SingleInputModel.BoostOn. The box is hidden when the model has no boost.
            checkBoxBoost.SetBinding(ToggleButton.IsCheckedProperty, "Model.BoostOn");
            checkBoxBoost.SetVisible(model.HasBoost);
            // FFT is offered only when the support request reports a setter for
            // IInputAttenuator.MeasureFft.
            checkBoxFft.SetVisible(supportRequest.HasPropertySetter<IInputAttenuator>(nameof(IInputAttenuator.MeasureFft)));
            // The slider runs up to the input's maximum damping, which Start also uses as the
            // starting value.
            adjustControlDamping.Maximum = input.MaximumDamping;
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.AddRange(new UIElement[] { adjustControlDamping, meterControl, checkBoxBoost, checkBoxFft });
            Content = panel;
            // Every slider change is written straight to the hardware damping.
            adjustControlDamping.ValueChanged += (sender, e) => input.Damping = adjustControlDamping.Value;
            checkBoxFft.Checked += OnFftChanged;
            checkBoxFft.Unchecked += OnFftChanged;
            // The level arrives on the input's event thread. BeginInvoke posts it to this
            // control's dispatcher without making that thread wait.
            input.VuMeterData += level => Dispatcher.BeginInvoke(new Action(() => meterControl.Value = level));
        }

        /// <summary>Starts the row from full damping without a spectrum.</summary>
        public void Start()
        {
            // The damping is also written directly below, so the hardware gets it even if the
            // slider already held this value and raised no change.
            adjustControlDamping.Value = input.MaximumDamping;
            input.Damping = adjustControlDamping.Value;
            // Going from checked to unchecked raises Unchecked. That turns the input's FFT off and
            // refreshes the owner's FFT window.
            checkBoxFft.IsChecked = false;
        }

        private void OnFftChanged(object sender, RoutedEventArgs e)
        {
            // IsVisible is false for a hidden box, but also while the row is not on screen, such
            // as before its window is shown. Changes made then reach neither the input nor the
            // owner.
            if (!checkBoxFft.IsVisible)
                return;
            input.MeasureFft = checkBoxFft.IsChecked == true;
            owner.UpdateFftVisible();
        }
    }

    /// <summary>The spectra of the inputs whose FFT is on, one curve each.</summary>
    public class FftView : Window
    {
        /// <summary>
        /// Curves cycle through these four colours: input 4 is blue again, like input 0.
        /// </summary>
        private static readonly Color[] Colors = { System.Windows.Media.Colors.Blue, System.Windows.Media.Colors.Red, System.Windows.Media.Colors.Green, System.Windows.Media.Colors.Black };
        private readonly double fftFrequencyStep;
        private readonly SingleChart chart = new SingleChart();
        private readonly LineCurve[] curves;

        /// <summary>
        /// inputCount curves are made once, here. Spectra for more inputs than that are ignored.
        /// </summary>
        public FftView(double fftFrequencyStep, int inputCount)
        {
            this.fftFrequencyStep = fftFrequencyStep;
            Title = "FFT";
            Width = 400;
            curves = Enumerable.Range(0, inputCount).Select(i => new LineCurve { Color = Colors[i % Colors.Length] }).ToArray();
            curves.ForEach(chart.Curves.Add);
            chart.YAxis.Min = -120;
            chart.YAxis.Max = 0;
            Content = chart;
        }

        /// <summary>The device's spectra (dB per line, FftFrequencyStep Hz apart), one per input.</summary>
        public void OnNewMainFftMeasurement(double[][] spectra)
        {
            // Posted to the window's dispatcher, so it can be called from the measuring thread.
            // The arrays are read later, when the posted work runs.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                for (int i = 0; i < curves.Length && i < spectra.Length; i++)
                {
                    // Line n sits at n times fftFrequencyStep Hz. With a 10 Hz step and 4 lines,
                    // the X values are 0, 10, 20 and 30.
                    curves[i].XData = spectra[i].Select((value, line) => line * fftFrequencyStep).ToList();
                    curves[i].YData = spectra[i];
                    // Every curve sets the X maximum again, so the last spectrum's length wins.
                    // Four lines of 10 Hz give 40 Hz, and an empty spectrum still gives one step
                    // of 10 Hz.
                    chart.XAxis.Max = Math.Max(fftFrequencyStep, spectra[i].Length * fftFrequencyStep);
                    curves[i].TriggerUpdate();
                }
            }));
        }
    }

    /// <summary>The monitor and talkback levels of the attenuator test.</summary>
    public class MonitorTalkback : UserControl
    {
        private readonly AdjustControl adjustControlMonitor = new AdjustControl { Text = "Monitor: {0} dB", StepSize = 1, Width = 200 };
        private readonly AdjustControl adjustControlTalkback = new AdjustControl { Text = "Talkback: {0} dB", StepSize = 1, Width = 200 };
        /// <summary>
        /// Null until the AttenuatorTest setter runs. Until then, slider moves reach no hardware.
        /// </summary>
        private IAttenuatorTest attenuatorTest;

        public MonitorTalkback()
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.AddRange(new UIElement[] { adjustControlMonitor, adjustControlTalkback });
            Content = panel;
            adjustControlMonitor.ValueChanged += (sender, e) => { if (attenuatorTest != null) attenuatorTest.MonitorLevel = adjustControlMonitor.Value; };
            adjustControlTalkback.ValueChanged += (sender, e) => { if (attenuatorTest != null) attenuatorTest.TalkBackLevel = adjustControlTalkback.Value; };
        }

        public IAttenuatorTest AttenuatorTest
        {
            set
            {
                // Assigned before the levels are loaded, so any ValueChanged raised by loading
                // them reaches this test instead of being dropped by the null check.
                attenuatorTest = value;
                adjustControlMonitor.Value = value.MonitorLevel;
                adjustControlTalkback.Value = value.TalkBackLevel;
            }
        }
    }

    /// <summary>Where the monitor of the attenuator test goes; hidden when the hardware offers no choice.</summary>
    public class MonitorOutputTest : UserControl
    {
        private readonly ComboBox comboBoxOutput = new ComboBox { Margin = new Thickness(3) };
        /// <summary>
        /// Null when the test offers no monitor output. The box then stays empty and hidden.
        /// </summary>
        private IMonitorOutput monitorOutput;

        public MonitorOutputTest()
        {
            Content = comboBoxOutput;
            comboBoxOutput.SelectionChanged += (sender, e) =>
            {
                // Clearing the items or losing the selection gives a SelectedItem that is not a
                // MonitorOutput, and that change is ignored.
                if (monitorOutput != null && comboBoxOutput.SelectedItem is MonitorOutput output)
                    monitorOutput.Output = output;
            };
        }

        public IAttenuatorTest AttenuatorTest
        {
            set
            {
                monitorOutput = value.MonitorOutput;
                // Clearing first lets the setter be called again for another test without the
                // items being added twice.
                comboBoxOutput.Items.Clear();
                comboBoxOutput.Items.AddRange(monitorOutput?.SupportedOutputs ?? new MonitorOutput[0]);
                this.SetVisible(comboBoxOutput.Items.Count > 0);
                // Set after monitorOutput, so the SelectionChanged this raises can write the same
                // output back to it. A value that is not in the list leaves nothing selected.
                comboBoxOutput.SelectedItem = monitorOutput?.Output;
            }
        }
    }
}
