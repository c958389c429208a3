// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the audiometer's "Transducer Calibration" page (003's WPF
// Audiometer/TransducerCalibration is the guide). Choose an output with a transducer and a signal of its standard; the
// device plays it at the calibration level, shown in dB HL and dB SPL, and the calibration value is set until a sound
// level meter on the transducer reads the SPL shown.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.UI.CalibrationUi.Audiometer
{
    public class TransducerCalibration : CalibrationControl, ICalibrationControl
    {
        /// <summary>Frequency 0 stands for the signals without a frequency.</summary>
        internal static readonly int[] StandardFrequencies = { 0, 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12000, 12500, 14000, 16000, 18000, 20000 };
        private const string TransducerTypeFormat = "Transducer type: {0}";
        private const string CalibrationLevelFormat = "Calibration level: {0:0.0} dB HL / {1:0.0} dB SPL";
        private readonly OutputTransducer[] highFrequencyOutputs;
        private readonly InstructionsControl instructionsControl = new InstructionsControl { Location = new Point(12, 12), Size = new Size(480, 60), ForeColor = Color.White };
        private readonly ComboBox comboBoxOutput = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 80), Width = 240 };
        private readonly ComboBox comboBoxSignal = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(120, 112), Width = 240 };
        private readonly Label labelTransducerType = new Label { Location = new Point(12, 144), Size = new Size(400, 20), ForeColor = Color.White };
        private readonly CheckBox checkBoxStandardFrequencies = new CheckBox { Text = "Standard frequencies only", Location = new Point(12, 168), Width = 240, ForeColor = Color.White };
        private readonly AdjustControl adjustControlDamping = new AdjustControl { Text = "Calibration value: {0:0.0} dB", Location = new Point(12, 196), Size = new Size(480, 43), StepSize = 0.1, LargeStep = 1 };
        private readonly Label labelCalibrationLevel = new Label { Location = new Point(12, 248), Size = new Size(400, 20), ForeColor = Color.White };
        private IAudiometerCalibration measurement;
        private ICalibrationSetup setup;
        private IAudiometerStandard standard;
        private ITransducerInformation transducerInformation;
        private ITransducerSetup transducerSetup;
        private bool updating;

        public TransducerCalibration(bool alwaysStandardFrequencies, params OutputTransducer[] highFrequencyOutputs)
        {
            this.highFrequencyOutputs = highFrequencyOutputs;
            BackColor = Color.Teal;
            Controls.AddRange(new Control[]
            {
                instructionsControl, new Label { Text = "Output:", Location = new Point(12, 84), ForeColor = Color.White }, comboBoxOutput,
                new Label { Text = "Signal:", Location = new Point(12, 116), ForeColor = Color.White }, comboBoxSignal,
                labelTransducerType, checkBoxStandardFrequencies, adjustControlDamping, labelCalibrationLevel
            });
            AlwaysStandardFrequencies = alwaysStandardFrequencies;
            comboBoxOutput.SelectedIndexChanged += OnOutputChanged;
            comboBoxSignal.SelectedIndexChanged += OnSignalChanged;
            checkBoxStandardFrequencies.CheckedChanged += (s, e) => SetupSignalList();
            adjustControlDamping.ValueChanged += OnDampingChanged;
        }

        /// <summary>When forced, the box is checked and hidden, so the user cannot clear it.</summary>
        public bool AlwaysStandardFrequencies
        {
            set
            {
                checkBoxStandardFrequencies.Checked = value;
                checkBoxStandardFrequencies.Visible = !value;
            }
        }

        public event ValuesChangedDelegate ValuesChanged = () => { };

        public void Activate(IGeneralHardware hardware)
        {
            measurement = Activate<IAudiometerCalibration>(hardware);
            transducerInformation = hardware.GetInterface<ITransducerInformation>();
            setup = hardware.GetInterface<ICalibrationSetup>();
            standard = measurement.Standard;
            // Outputs without a transducer are not offered.
            var activeOutputs = setup.SupportedOutputs.Where(o => setup.GetTransducerSetup(o).TransducerType != TransducerType.None).ToArray();
            comboBoxOutput.Items.Clear();
            comboBoxOutput.Items.AddRange(activeOutputs.Select(o => (object)new Choice<OutputTransducer>(o, Choice<OutputTransducer>.OutputName(o))).ToArray());
            if (comboBoxOutput.Items.Count == 0)
            {
                Enabled = false;
                return;
            }
            Enabled = true;
            // Selecting the output fills the signal list and selects its first signal.
            comboBoxOutput.SelectedIndex = 0;
            if (!measurement.Running)
            {
                measurement.Start();
            }
            UpdateAdjustSlider();
        }

        public override void Deactivate()
        {
            base.Deactivate();
            measurement = null;
        }

        public override string ToString()
        {
            return "Transducer Calibration";
        }

        private void OnOutputChanged(object sender, EventArgs e)
        {
            var output = comboBoxOutput.SelectedItem as Choice<OutputTransducer>;
            if (output == null || measurement == null)
            {
                return;
            }
            measurement.Output = output.Value;
            transducerSetup = setup.GetTransducerSetup(output.Value);
            var transducerType = transducerSetup.TransducerType;
            instructionsControl.Text = "Put the transducer on the coupler of the sound level meter. Set the calibration value so that the meter reads the SPL shown below.";
            labelTransducerType.Text = string.Format(TransducerTypeFormat, transducerInformation.GetFullName(transducerType));
            SetupSignalList();
        }

        private void SetupSignalList()
        {
            if (standard == null || transducerSetup == null)
            {
                return;
            }
            // High-frequency outputs offer only the signals at 8000 Hz and above and those without a frequency.
            bool highFrequencyOnly = Array.IndexOf(highFrequencyOutputs, measurement.Output) >= 0;
            bool onlyStandardFrequencies = checkBoxStandardFrequencies.Checked;
            comboBoxSignal.Items.Clear();
            comboBoxSignal.Items.AddRange(standard.GetCalibrationInfo(transducerSetup.TransducerType, FreeFieldMode.Plug, 0)
                .Where(info => !highFrequencyOnly || info.Frequency == 0 || info.Frequency >= 8000)
                .Where(info => !onlyStandardFrequencies || StandardFrequencies.Contains(info.Frequency))
                .Select(info => (object)new SignalWrapper(info, transducerSetup.Linearized)).ToArray());
            if (comboBoxSignal.Items.Count > 0)
            {
                comboBoxSignal.SelectedIndex = 0;
            }
        }

        private void OnSignalChanged(object sender, EventArgs e)
        {
            var signal = comboBoxSignal.SelectedItem as SignalWrapper;
            if (signal == null || measurement == null)
            {
                return;
            }
            measurement.Signal = signal.Signal;
            measurement.Frequency = signal.Frequency;
            measurement.Filter = signal.Filter;
            measurement.CalibrationLevel = double.MinValue;
            measurement.UpdateConfiguration();
            UpdateAdjustSlider();
        }

        private void UpdateAdjustSlider()
        {
            var signal = comboBoxSignal.SelectedItem as SignalWrapper;
            if (signal == null)
            {
                return;
            }
            updating = true;
            double min = measurement.MinCalibrationValue;
            double max = measurement.MaxCalibrationValue;
            double value = measurement.CalibrationValue;
            // Reversed: a higher calibration value lowers the level.
            adjustControlDamping.Maximum = min;
            adjustControlDamping.Minimum = max;
            // A stored value outside the range is brought into it and written back.
            if (value < min || value > max)
            {
                value = Math.Min(Math.Max(value, min), max);
                measurement.CalibrationValue = value;
                ValuesChanged();
            }
            adjustControlDamping.Value = value;
            updating = false;
            // The level is in dB SPL under the DbSpl method and in dB HL otherwise; SPL = HL + the HL->SPL conversion.
            double hl, spl;
            if (standard.CalibrationMethod == LevelMode.DbSpl)
            {
                spl = measurement.CalibrationLevel;
                hl = spl - signal.Info.HlSplConversion;
            }
            else
            {
                hl = measurement.CalibrationLevel;
                spl = hl + signal.Info.HlSplConversion;
            }
            labelCalibrationLevel.Text = string.Format(CalibrationLevelFormat, hl, spl);
        }

        private void OnDampingChanged(object sender, EventArgs e)
        {
            if (updating || measurement == null)
            {
                return;
            }
            double newValue = adjustControlDamping.Value;
            // Slider rounding is not an edit.
            if (Math.Abs(newValue - measurement.CalibrationValue) <= 0.0001)
            {
                return;
            }
            measurement.CalibrationValue = newValue;
            ValuesChanged();
        }
    }
}
