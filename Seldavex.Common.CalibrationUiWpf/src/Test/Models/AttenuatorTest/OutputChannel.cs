namespace Seldavex.Common.CalibrationUiWpf.Test.Models.AttenuatorTest
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.CompilerServices;

    using Seldavex.Common.CalibrationUiWpf.ValueHandlers;

    using ZALNERO.Common.CommonTools.CollectionTools;
    using ZALNERO.Common.CommonTools.MvvmTools;
    using ZALNERO.Common.GeneralHardware.HardwareCalibration;

    /// <summary>
    /// Attenuator channel for use in testing.
    /// </summary>
    public sealed class OutputChannel : INotifyPropertyChanged
    {
        /// <summary>
        /// Normal supported frequencies.
        /// </summary>
        private static readonly int[] NormalFrequencies =
        {
            125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000
        };

         /// <summary>
         /// Service mode supported frequencies.
         /// </summary>
         private static readonly int[] ServiceFrequencies =
        {
            125, 250, 500, 750, 1000, 1037, 1500, 2000, 3000, 4000, 6000, 8000
        };

        /// <summary>
        /// Selected output.
        /// </summary>
        private DirectOutputTransducer output;

        /// <summary>
        /// The state of the sound.
        /// </summary>
        private bool soundState;

        /// <summary>
        /// Signals if pulse is on.
        /// </summary>
        private bool pulse;

        /// <summary>
        /// Signals if tone switch is on.
        /// </summary>
        private bool toneSwitch;

        /// <summary>
        /// Signals if extended range is on.
        /// </summary>
        private bool extendedRange;

        /// <summary>
        /// Calibration level.
        /// </summary>
        private int calibrationLevel;

        /// <summary>
        /// Attenuator level.
        /// </summary>
        private int attenuatorLevel;

        /// <summary>
        /// Store frequency.
        /// </summary>
        private int frequency;

        /// <summary>
        /// Store signal.
        /// </summary>
        private TestSignal signal;

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputChannel" /> class.
        /// Initialize OutputChannel instance.
        /// </summary>
        /// <param name="attenuator">The attenuator.</param>
        /// <param name="serviceModeHandler">Service mode handler for resolution of level.</param>
        /// <param name="attenuatorTest">
        /// The tone channel.
        /// </param>
        public OutputChannel(IOutputAttenuator attenuator, ServiceModeHandler serviceModeHandler, IAttenuatorTest attenuatorTest)
        {
            // SoundState is changed only here, by the attenuator's own events, because its setter
            // is private.
            attenuator.SoundChange += isOn => this.SoundState = isOn;

            // updates from this instance
            this.Subscribe(() => this.Output, value => attenuator.Output = value);
            // Every property listed here is written to the attenuator once its value changes
            // through the setter.
            this.Subscribe(() => this.Signal, value => attenuator.Signal = value);
            this.Subscribe(() => this.Frequency, value => attenuator.Frequency = value);
            this.Subscribe(() => this.AttenuatorLevel, value => attenuator.AttenuatorLevel = value);
            this.Subscribe(() => this.ExtendedRange, value => attenuator.ExtentedRange = value);
            this.Subscribe(() => this.ToneSwitch, value => attenuator.ToneSwitch = value);
            this.Subscribe(() => this.Pulse, value => attenuator.Pulse = value);

            // ServiceModeHandler is used directly as a condition, so its conversion to bool
            // chooses the mode. Both lists stop at 8000, unlike SingleOutputTest's lists, which
            // reach 20000. Service mode adds 1037 between 1000 and 1500.
            this.Frequencies = serviceModeHandler ? ServiceFrequencies : NormalFrequencies;
            // The step is 1 in service mode and 5 otherwise, the same finer resolution
            // SingleOutputTest gives its damping list.
            this.AttenuatorLevels = EnumerableTools.RangeMinMax(0, 120, serviceModeHandler ? 1 : 5).ToArray();
            // Outputs and signals are taken from the test's supported ones as given.
            this.Outputs = attenuatorTest.SupportedOutputs;
            this.Signals = attenuatorTest.SupportedSignals.ToArray();
        }

        /// <summary>
        /// Gets or sets the output.
        /// </summary>
        public DirectOutputTransducer Output
        {
            get
            {
                return this.output;
            }

            set
            {
                // Returning early raises no PropertyChanged for an unchanged value. Every setter
                // below follows the same pattern.
                if (value == this.output)
                {
                    return;
                }

                this.output = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the signal.
        /// </summary>
        public TestSignal Signal
        {
            get
            {
                return this.signal;
            }

            set
            {
                if (value == this.signal)
                {
                    return;
                }

                this.signal = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the frequency.
        /// </summary>
        public int Frequency
        {
            get
            {
                return this.frequency;
            }

            set
            {
                if (value == this.frequency)
                {
                    return;
                }

                this.frequency = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the attenuator level.
        /// </summary>
        public int AttenuatorLevel
        {
            get
            {
                return this.attenuatorLevel;
            }

            set
            {
                if (value == this.attenuatorLevel)
                {
                    return;
                }

                this.attenuatorLevel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the calibration level.
        /// </summary>
        public int CalibrationLevel
        {
            get
            {
                return this.calibrationLevel;
            }

            set
            {
                if (value == this.calibrationLevel)
                {
                    return;
                }

                this.calibrationLevel = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether extended range is on.
        /// </summary>
        public bool ExtendedRange
        {
            get
            {
                return this.extendedRange;
            }

            set
            {
                if (value == this.extendedRange)
                {
                    return;
                }

                this.extendedRange = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the tone switch is on.
        /// </summary>
        public bool ToneSwitch
        {
            get
            {
                return this.toneSwitch;
            }

            set
            {
                if (value == this.toneSwitch)
                {
                    return;
                }

                this.toneSwitch = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets a value indicating whether pulse is on.
        /// </summary>
        public bool Pulse
        {
            get
            {
                return this.pulse;
            }

            set
            {
                if (value == this.pulse)
                {
                    return;
                }

                this.pulse = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the state of the sound.
        /// </summary>
        public bool SoundState
        {
            get
            {
                return this.soundState;
            }

            // Only the attenuator's SoundChange handler writes this, so views see the hardware
            // state rather than a requested one.
            private set
            {
                if (value == this.soundState)
                {
                    return;
                }

                this.soundState = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the signals.
        /// </summary>
        public TestSignal[] Signals { get; }

        /// <summary>
        /// Gets the frequencies.
        /// </summary>
        public int[] Frequencies { get; }

        /// <summary>
        /// Gets the attenuator levels.
        /// </summary>
        public int[] AttenuatorLevels { get; }

        /// <summary>
        /// Gets the available outputs.
        /// </summary>
        public DirectOutputTransducer[] Outputs { get; }

        /// <summary>
        /// Event for property change notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reset the values of the control.
        /// </summary>
        public void Reset()
        {
            // Until Reset runs, the fields hold their type defaults, for example Frequency 0,
            // which is in neither frequency list. Reset writes only the values listed here. Each
            // one that differs raises PropertyChanged and, where subscribed above, reaches the
            // attenuator.
            this.ToneSwitch = false;
            this.Pulse = false;
            this.Signal = TestSignal.Undefined;
            // 1000 is present in both NormalFrequencies and ServiceFrequencies.
            this.Frequency = 1000;
            // 120 is a multiple of 5, so it falls on the step used in both modes.
            this.AttenuatorLevel = 120;
            this.Output = DirectOutputTransducer.Left;
        }

        /// <summary>
        /// Notify property has changed.
        /// </summary>
        /// <param name="propertyName">
        /// The property Name.
        /// </param>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
