namespace Seldavex.Common.CalibrationUiWpf.Test
{
    using System.CodeDom.Compiler;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media;

    using SELDAVEX.Common.UI.Resources;

    using ZALNERO.Common.CommonWpfTools.Extentions;
    using ZALNERO.Common.GeneralHardware.HardwareCalibration;

    /// <summary>
    /// Section that handles a single output in the test.
    /// </summary>
    public partial class SingleOutputTest : UserControl
    {
        /// <summary>
        /// Standard frequencies.
        /// </summary>
        private static readonly int[] Frequencies =
            {
                125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000,
                18000, 20000
            };

        /// <summary>
        /// Standard frequencies.
        /// </summary>
        private static readonly int[] ServiceFrequencies =
            {
                125, 250, 500, 750, 1000, 1037, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000,
                16000,
                18000, 20000
            };

        /// <summary>
        /// Stored sound on brush.
        /// </summary>
        private static readonly SolidColorBrush SoundOnBrush = new System.Windows.Media.SolidColorBrush(SeldavexColors.LightBlue);

        /// <summary>
        /// Output to use.
        /// </summary>
        private IOutputAttenuator output;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleOutputTest"/> class.
        /// </summary>
        public SingleOutputTest()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleOutputTest"/> class.
        /// </summary>
        /// <param name="attenuatorTest">
        /// Test to use.
        /// </param>
        /// <param name="output">
        /// Output to use.
        /// </param>
        /// <param name="serviceMode">
        /// Sets if service mode is turned on.
        /// </param>
        internal SingleOutputTest(IAttenuatorTest attenuatorTest, IOutputAttenuator output, bool serviceMode)
            : this()
        {
            // Passes true for highFrequency, so this constructor offers the full list up to 20000
            // Hz.
            this.Initialize(serviceMode, attenuatorTest, output, true);
        }

        /// <summary>
        /// Gets or sets the output.
        /// </summary>
        public IOutputAttenuator Output
        {
            get
            {
                return this.output;
            }

            set
            {
                if (this.output != null)
                {
                    this.output.SoundChange -= this.output_SoundChange;
                }

                this.output = value;
                // The value must not be null, since subscribing dereferences it. The old output is
                // unhooked first so its sound events no longer recolour this control.
                this.output.SoundChange += this.output_SoundChange;
            }
        }

        /// <summary>
        /// Initialize the control.
        /// </summary>
        /// <param name="serviceMode">
        /// Signals if service mode is active.
        /// </param>
        /// <param name="attenuatorTest">
        /// Attenuator test for output configuration.
        /// </param>
        /// <param name="output">
        /// Output to initialize for.
        /// </param>
        /// <param name="highFrequency">
        /// Signals if frequencies above 8000 Hz are offered.
        /// </param>
        public void Initialize(bool serviceMode, IAttenuatorTest attenuatorTest, IOutputAttenuator output, bool highFrequency)
        {
            // Output is assigned before any combo box is filled or selected, because the selection
            // handlers below write to this.output.
            this.Output = output;

            // The lists are appended to and never cleared, so calling Initialize a second time
            // would add every entry again.
            foreach (TestSignal signal in attenuatorTest.SupportedSignals)
            {
                this.comboBoxSignal.Items.Add(signal);
            }

            foreach (int freq in serviceMode ? ServiceFrequencies : Frequencies)
            {
                // Both frequency arrays ascend, so breaking at the first value above 8000 drops
                // all later entries. Without high frequency, the list ends at 8000.
                if (!highFrequency && freq > 8000)
                {
                    break;
                }

                this.comboBoxFrequency.Items.Add(freq);
            }

            // Service mode gives finer steps. Damping 0..140 gives 29 entries at step 5 and 141 at
            // step 1. Fixed 0..25 gives 6 entries (0, 5, ... 25) at step 5 and 26 at step 1.
            int step = serviceMode ? 1 : 5;

            for (int damping = 0; damping <= 140; damping += step)
            {
                this.comboBoxDamping.Items.Add(damping);
            }

            for (int fixedValue = 0; fixedValue <= 25; fixedValue += step)
            {
                this.comboBoxFixed.Items.Add(fixedValue);
            }

            this.comboBoxOutput.SetEnumWrappers(attenuatorTest.SupportedOutputs);

            // Each assignment raises SelectionChanged and writes straight to the output. A default
            // missing from its list leaves SelectedItem null, and the handler then skips it. 1000,
            // 120 and 0 exist in both the normal and the service lists.
            this.comboBoxSignal.SelectedItem = TestSignal.StationaryTone;
            this.comboBoxFrequency.SelectedItem = 1000;
            this.comboBoxDamping.SelectedItem = 120;
            this.comboBoxFixed.SelectedItem = 0;
            this.comboBoxOutput.SelectedIndex = 0;
        }

        /// <summary>
        /// Start an output test.
        /// </summary>
        public void Start()
        {
            // Pushes every current control value to the output, including ones whose events never
            // fired, such as unticked check boxes. The null sender and args are harmless because
            // no handler reads them.
            this.checkBoxToneSwitch_CheckedChanged(null, null);
            this.checkBoxPulse_CheckedChanged(null, null);
            this.comboBoxSignal_SelectedIndexChanged(null, null);
            this.comboBoxFrequency_SelectedIndexChanged(null, null);
            this.comboBoxDamping_SelectedIndexChanged(null, null);
            this.comboBoxFixed_SelectedIndexChanged(null, null);
            this.comboBoxOutput_SelectedIndexChanged(null, null);
            this.checkBoxExtRange_CheckedChanged(null, null);
        }

        /// <summary>
        /// Handler for output sound change events.
        /// </summary>
        /// <param name="soundOn">
        /// On hte new state for the sound.
        /// </param>
        private void output_SoundChange(bool soundOn)
        {
            // BeginInvoke moves the update onto the control's dispatcher thread, whatever thread
            // raised the event. A null Background removes the highlight.
            this.Dispatcher.BeginInvoke(
                new System.Action(() => { this.Background = soundOn ? SoundOnBrush : null; }));
        }

        /// <summary>
        /// Set tone switch value.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void checkBoxToneSwitch_CheckedChanged(object sender, System.EventArgs e)
        {
            // IsChecked is a bool?, and comparing with true maps an unset or indeterminate state
            // to false.
            this.output.ToneSwitch = this.checkBoxToneSwitch.IsChecked == true;
        }

        /// <summary>
        /// Set pulse value.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void checkBoxPulse_CheckedChanged(object sender, System.EventArgs e)
        {
            this.output.Pulse = this.checkBoxPulse.IsChecked == true;
        }

        /// <summary>
        /// Change selected signal.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void comboBoxSignal_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null while nothing is selected. The check avoids a failing cast and
            // leaves the output's signal unchanged.
            if (this.comboBoxSignal.SelectedItem != null)
            {
                this.output.Signal = (TestSignal)this.comboBoxSignal.SelectedItem;
            }
        }

        /// <summary>
        /// Change selected frequency.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void comboBoxFrequency_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same null guard as the signal box. Items are boxed ints, so the cast only succeeds
            // on an int.
            if (this.comboBoxFrequency.SelectedItem != null)
            {
                this.output.Frequency = (int)this.comboBoxFrequency.SelectedItem;
            }
        }

        /// <summary>
        /// Change selected damping.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void comboBoxDamping_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.comboBoxDamping.SelectedItem != null)
            {
                this.output.AttenuatorLevel = (int)this.comboBoxDamping.SelectedItem;
            }
        }

        /// <summary>
        /// Change selected fixed value.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void comboBoxFixed_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.comboBoxFixed.SelectedItem != null)
            {
                this.output.CalibrationLevel = (int)this.comboBoxFixed.SelectedItem;
            }
        }

        /// <summary>
        /// Change selected output.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void comboBoxOutput_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // DirectOutputTransducer.Left is the value passed to GetSelectedEnumWrapper alongside
            // the combo box's selection.
            this.output.Output = this.comboBoxOutput.GetSelectedEnumWrapper(DirectOutputTransducer.Left);
        }

        /// <summary>
        /// Set extended range value.
        /// </summary>
        /// <param name="sender">
        /// Sender object.
        /// </param>
        /// <param name="e">
        /// Event arguments.
        /// </param>
        private void checkBoxExtRange_CheckedChanged(object sender, System.EventArgs e)
        {
            this.output.ExtentedRange = this.checkBoxExtRange.IsChecked == true;
        }
    }
}
