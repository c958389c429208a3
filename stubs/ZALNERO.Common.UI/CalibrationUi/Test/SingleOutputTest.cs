// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: one row of attenuator test settings for an output (003's WPF
// Test/SingleOutputTest is the guide): tone switch, pulse, signal, frequency, attenuator level, fixed level, extended
// range and output, each written to the output attenuator when changed; the row is highlighted while it sounds.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace ZALNERO.Common.UI.CalibrationUi.Test
{
    public class SingleOutputTest : UserControl
    {
        static readonly int[] Frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
        static readonly int[] ServiceFrequencies = { 125, 250, 500, 750, 1000, 1037, 1500, 2000, 3000, 4000, 6000, 8000 };
        readonly CheckBox checkBoxToneSwitch = new CheckBox { Width = 44 };
        readonly CheckBox checkBoxPulse = new CheckBox { Width = 44 };
        readonly ComboBox comboBoxSignal = new ComboBox { Width = 110 };
        readonly ComboBox comboBoxFrequency = new ComboBox { Width = 70 };
        readonly ComboBox comboBoxDamping = new ComboBox { Width = 64 };
        readonly ComboBox comboBoxFixed = new ComboBox { Width = 50 };
        readonly CheckBox checkBoxExtRange = new CheckBox { Width = 56 };
        readonly ComboBox comboBoxOutput = new ComboBox { Width = 80 };
        readonly List<Action> writes = new List<Action>();
        IOutputAttenuator output;

        public SingleOutputTest()
        {
            FlowLayoutPanel row = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
            row.Controls.AddRange(new Control[]
            {
                checkBoxToneSwitch, checkBoxPulse, comboBoxSignal, comboBoxFrequency, comboBoxDamping, comboBoxFixed,
                checkBoxExtRange, comboBoxOutput
            });
            foreach (ComboBox box in row.Controls.OfType<ComboBox>())
            {
                box.DropDownStyle = ComboBoxStyle.DropDownList;
            }
            Controls.Add(row);
            Height = 30;
            Bind(checkBoxToneSwitch, () => output.ToneSwitch = checkBoxToneSwitch.Checked);
            Bind(checkBoxPulse, () => output.Pulse = checkBoxPulse.Checked);
            Bind(checkBoxExtRange, () => output.ExtentedRange = checkBoxExtRange.Checked);
            Bind(comboBoxSignal, v => output.Signal = (TestSignal)v);
            Bind(comboBoxFrequency, v => output.Frequency = (int)v);
            Bind(comboBoxDamping, v => output.AttenuatorLevel = (int)v);
            Bind(comboBoxFixed, v => output.CalibrationLevel = (int)v);
            Bind(comboBoxOutput, v => output.Output = (DirectOutputTransducer)v);
        }

        /// <summary>The output the row drives; its sound state colours the row.</summary>
        public IOutputAttenuator Output
        {
            get => output;
            set
            {
                if (output != null)
                {
                    output.SoundChange -= OnSoundChange;
                }
                output = value;
                output.SoundChange += OnSoundChange;
            }
        }

        /// <summary>Fills the lists from the test (service mode gives finer steps) and selects 1000 Hz tone, 120 dB
        /// attenuator and 0 dB fixed level on the first output.</summary>
        public void Initialize(IAttenuatorTest test, IOutputAttenuator newOutput, bool serviceMode)
        {
            Output = newOutput;
            int step = serviceMode ? 1 : 5;
            Fill(comboBoxSignal, test.SupportedSignals.Cast<object>());
            Fill(comboBoxFrequency, (serviceMode ? ServiceFrequencies : Frequencies).Cast<object>());
            Fill(comboBoxDamping, Enumerable.Range(0, 140 / step + 1).Select(i => (object)(i * step)));
            Fill(comboBoxFixed, Enumerable.Range(0, 25 / step + 1).Select(i => (object)(i * step)));
            Fill(comboBoxOutput, test.SupportedOutputs.Cast<object>());
            comboBoxSignal.SelectedItem = TestSignal.StationaryTone;
            comboBoxFrequency.SelectedItem = 1000;
            comboBoxDamping.SelectedItem = 120;
            comboBoxFixed.SelectedItem = 0;
            comboBoxOutput.SelectedIndex = comboBoxOutput.Items.Count > 0 ? 0 : -1;
        }

        /// <summary>Writes every setting of the row to the output.</summary>
        public void Start()
        {
            writes.ForEach(write => write());
        }

        /// <summary>A setting is written to the output when its box changes, and by Start.</summary>
        void Bind(CheckBox box, Action write)
        {
            box.CheckedChanged += (s, e) => write();
            writes.Add(write);
        }

        void Bind(ComboBox box, Action<object> write)
        {
            Action writeSelected = () =>
            {
                if (box.SelectedItem != null)
                {
                    write(box.SelectedItem);
                }
            };
            box.SelectedIndexChanged += (s, e) => writeSelected();
            writes.Add(writeSelected);
        }

        static void Fill(ComboBox box, IEnumerable<object> items)
        {
            box.Items.Clear();
            box.Items.AddRange(items.ToArray());
        }

        void OnSoundChange(bool soundOn)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(OnSoundChange), soundOn);
                return;
            }
            BackColor = soundOn ? Color.LightBlue : Color.Transparent;
        }
    }
}
