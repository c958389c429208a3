// Part of the ZALNERO.Mars.Hardware stand-in: the AD226's attenuator test. The two output attenuators are the device's;
// the test drives them while it runs, an output sounds while the test runs and its tone switch is on, and the end of
// the test turns every tone off.
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace ZALNERO.Mars.Hardware
{
    class AttenuatorTest : IAttenuatorTest
    {
        readonly MarsHardware device;

        public AttenuatorTest(MarsHardware device)
        {
            this.device = device;
        }

        public IOutputAttenuator[] Outputs => device.OutputAttenuators;
        public IEnumerable<TestSignal> SupportedSignals => new[] { TestSignal.StationaryTone, TestSignal.PulsedTone };
        public DirectOutputTransducer[] SupportedOutputs => new[] { DirectOutputTransducer.Right, DirectOutputTransducer.Left };

        // The AD226 has no inputs to test and takes no spectra.
        public IInputAttenuator[] Inputs => new IInputAttenuator[0];
        public double FftFrequencyStep => 0;
        public bool FftActive => false;
        public event FftMultiInputsMeasurementDelegate NewFft { add { } remove { } }

        // Nor a monitor or talkback: the levels are only kept.
        public double MonitorLevel { get; set; }
        public double TalkBackLevel { get; set; }
        public ZALNERO.Common.GeneralHardware.Audiometer.IMonitorOutput MonitorOutput => null;
        public bool Running { get; private set; }

        public void Start()
        {
            Running = true;
            foreach (OutputAttenuator output in device.OutputAttenuators)
            {
                output.Enabled = true;
            }
        }

        public void Stop()
        {
            Running = false;
            foreach (OutputAttenuator output in device.OutputAttenuators)
            {
                output.Enabled = false;
                output.ToneSwitch = false;
            }
        }
    }

    /// <summary>One output channel's attenuator: signal, frequency and levels as last set, and whether it sounds.</summary>
    public class OutputAttenuator : IOutputAttenuator
    {
        bool enabled, toneSwitch;

        public DirectOutputTransducer Output { get; set; }
        public TestSignal Signal { get; set; }
        public int Frequency { get; set; }
        public double AttenuatorLevel { get; set; }
        public double CalibrationLevel { get; set; }
        public bool ExtentedRange { get; set; }
        public bool Pulse { get; set; }
        public bool SoundOn => enabled && toneSwitch;
        public event SoundChangeDelegate SoundChange = on => { };

        public bool ToneSwitch
        {
            get => toneSwitch;
            set { Change(() => toneSwitch = value); }
        }

        internal bool Enabled
        {
            set { Change(() => enabled = value); }
        }

        void Change(System.Action set)
        {
            bool before = SoundOn;
            set();
            if (SoundOn != before)
            {
                SoundChange(SoundOn);
            }
        }
    }
}
