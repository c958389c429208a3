using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Common.CalibrationUiWpf;
using Seldavex.Common.CalibrationUiWpf.Impedance;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

namespace CalibrationUiWpf.Tests
{
    // The non-WPF logic of the impedance screens. No device of this repository is an impedance unit: the library's
    // caller hands the hardware in (Activate(IGeneralHardware)), so the test is that caller and gives a hardware of
    // its own, whose measurements record what the screens' models ask and raise what a unit reports.
    public class ImpedanceTests
    {
        /// <summary>
        /// Always connected, with no detected units; every interface and measurement comes only
        /// from Parts.
        /// </summary>
        private class Hardware : IGeneralHardware
        {
            public readonly Dictionary<Type, object> Parts = new Dictionary<Type, object>();

            public IList<long> DetectedHardware => new long[0];
            public bool Connected => true;
            public bool Connect(long serial) => true;
            public void Disconnect() { }
            public string ProductName => "Impedance unit";
            /// <summary>
            /// An interface missing from Parts gives default(T). CreateMeasurement returns the same
            /// object as GetInterface, so a test can read back exactly what the model was given.
            /// </summary>
            public T GetInterface<T>() => Parts.TryGetValue(typeof(T), out var part) ? (T)part : default(T);
            public T CreateMeasurement<T>() => GetInterface<T>();
            public bool GetFeatureSupported(string feature) => false;
            public event ConnectionLostDelegate ConnectionLost;
            public IMeasurement RunningMeasurement => null;
            public int ProductId => 0;
        }

        /// <summary>
        /// Counts starts and tracks Running, which tests assert to see whether a model started or
        /// stopped its measurement.
        /// </summary>
        private class Measurement : IMeasurement
        {
            public int Starts;
            public bool Running { get; private set; }
            public void Start() { Starts++; Running = true; }
            public void Stop() => Running = false;
        }

        /// <summary>
        /// Records the frequency, coupler and calibration value the model writes and counts
        /// CalculateGain calls. Measure raises the microphone result the way a unit reports a gain.
        /// </summary>
        private class ProbeSpeaker : Measurement, IProbeSpeakerCalibration
        {
            public int GainCalculations;
            public int Frequency { get; set; }
            public double CalibrationValue { get; set; }
            public double CalibrationLevel { get; set; }
            public Coupler Coupler { get; set; }
            public void CalculateGain() => GainCalculations++;
            public void UpdateConfiguration() { }
            /// <summary>
            /// The event starts with an empty handler, so Measure never invokes a null delegate,
            /// even after every subscriber has left.
            /// </summary>
            public event Action<float> ProbeMichrophoneResult = gain => { };
            public event Action<ErrorRange, double> ProbeMichrophoneGainOutOfRange;
            public event Action<ErrorRange, double> CalibrationValueRangeChanged;
            public void Measure(float gain) => ProbeMichrophoneResult(gain);
        }

        private class SingleCavity : Measurement, IVolumeCalibrationSingleCavity
        {
            /// <summary>
            /// The empty default handlers mean raising these events never meets a null delegate.
            /// </summary>
            public event Action<double, CalibrationResult> CalibrationComplete = (value, result) => { };
            public event EndMeasurementDelegate EndMeasurement = id => { };

            /// <summary>
            /// Reports in this order: the result event, then Running set false, then the end event.
            /// The model therefore finds the run stopped when it handles the end.
            /// </summary>
            public void Complete(double value, CalibrationResult result)
            {
                CalibrationComplete(value, result);
                Stop();
                EndMeasurement(0);
            }
        }

        /// <summary>
        /// Insert sets the probe status and raises the change, with the shoulder box always
        /// reported off.
        /// </summary>
        private class Probe : IProbeShoulderBoxStatus
        {
            public bool ProbeStatusOn { get; private set; }
            public bool ShoulderBoxStatusOn => false;
            public event ProbeShoulderBoxStatusDelegate ProbeShoulderBoxStatusChanged = (probe, shoulderBox) => { };

            public void Insert(bool on)
            {
                ProbeStatusOn = on;
                ProbeShoulderBoxStatusChanged(on, false);
            }
        }

        /// <summary>
        /// Records every group it is asked to boot, in order, so a test can count boots.
        /// </summary>
        private class Booter : IBoot
        {
            public readonly List<MeasurementGroup> Booted = new List<MeasurementGroup>();
            public void Reset() { }
            public void Boot(MeasurementGroup measurementGroup) => Booted.Add(measurementGroup);
            public MeasurementGroup BootedModuleId => MeasurementGroup.None;
        }

        [Fact]
        public void SignalRows_NameEachSignalOfTheStandard_AndAnUnnamedSignalThrows()
        {
            // The rows of Transducer Calibration's signal list (signal and frequency) and of the standard window
            // (the standard's CalibrationInfo, written to the export's first column).
            var tone = new CalibrationInfo { Signal = SignalType.Tone, Frequency = 226, HlSplConversion = 85 };
            var row = new SignalWrapper(tone);

            Assert.Equal("Tone 226 Hz", row.Text);
            Assert.Same(tone, row.Info);
            // Other signals, all at 1000 Hz: only the narrow band's name includes the frequency.
            Assert.Equal(new[] { "Narrowband noise 1000 Hz", "Wide band", "Click", "1kHz adjustment", "Low pass" },
                new[] { SignalType.NarrowBand, SignalType.Natural, SignalType.Click, SignalType.Adjust1kHz, SignalType.LowPass }
                    .Select(signal => new SignalWrapper(signal, 1000).Text));
            // The expected throw may come from building the row or from reading its Text, since
            // both happen inside the lambda.
            Assert.Throws<ArgumentException>(() => new SignalWrapper(SignalType.Manual, 1000).Text);
        }

        [Fact]
        public void ProbeToneSpeaker711Coupler_Runs226HzInTheCoupler_WritesTheAdjustedValueAndShowsTheGain()
        {
            var hardware = new Hardware();
            var speaker = new ProbeSpeaker { CalibrationValue = 12.5, CalibrationLevel = 85 };
            hardware.Parts[typeof(IProbeSpeakerCalibration)] = speaker;

            // Building the model alone starts the measurement at 226 Hz in the 711 coupler. It
            // also copies the unit's value into Adjust and its level into SplLevel.
            var model = new ProbeSpeakerCalibration711CouplerModel(hardware.CreateMeasurement<IProbeSpeakerCalibration>());
            var viewModel = new ProbeSpeakerCalibration711CouplerViewModel(model);

            Assert.True(speaker.Running);
            Assert.Equal(226, speaker.Frequency);
            Assert.Equal(Coupler.Coupler711, speaker.Coupler);
            Assert.Equal(12.5, model.Adjust);
            Assert.Equal(85, model.SplLevel);

            model.Adjust += 0.1 * 3;            // the view's AdjustChange(3): three steps of 0.1
            speaker.Measure(0.75f);
            viewModel.CalculateGainCommand.Execute(null);

            // 12.5 plus three 0.1 steps gives 12.8, written to the unit. The gain shown is the
            // 0.75 the unit reported, and the command called CalculateGain once.
            Assert.Equal(12.8, speaker.CalibrationValue, 6);
            Assert.Equal(0.75, model.Gain, 6);
            Assert.Equal(1, speaker.GainCalculations);

            viewModel.Dispose();                // the view's Deactivate: later results reach nobody
            speaker.Measure(0.5f);
            Assert.Equal(0.75, model.Gain, 6);
        }

        [Fact]
        public void SingleCavityVolumeCalibration_StartsOnlyWithTheProbeIn_OneRunAtATime_AndShowsTheResult()
        {
            var hardware = new Hardware();
            var cavity = new SingleCavity();
            var probe = new Probe();
            hardware.Parts[typeof(IVolumeCalibrationSingleCavity)] = cavity;
            hardware.Parts[typeof(IProbeShoulderBoxStatus)] = probe;
            int valuesChanged = 0;

            // The model takes the measurement, the probe status and a callback, which here counts
            // value changes.
            var model = new VolumeCalibrationSingleCavityModel(hardware.CreateMeasurement<IVolumeCalibrationSingleCavity>(),
                hardware.GetInterface<IProbeShoulderBoxStatus>(), () => valuesChanged++);
            var viewModel = new VolumeCalibrationSingleCavityViewModel(model);

            // Start stays disabled until the probe reports it is in.
            Assert.False(viewModel.StartCommand.CanExecute(null));
            probe.Insert(true);
            Assert.True(viewModel.StartCommand.CanExecute(null));

            // The run may start after Execute returns, hence the wait. While it runs Start is
            // disabled, so the second Execute starts nothing, as Starts equal to 1 confirms.
            viewModel.StartCommand.Execute(null);
            MenuModelTests.WaitUntil(() => cavity.Running);
            Assert.False(viewModel.StartCommand.CanExecute(null));
            viewModel.StartCommand.Execute(null);
            // Completing with Ok shows the value and message, fires the callback once and enables
            // Start again.
            cavity.Complete(0.52, CalibrationResult.Ok);

            Assert.Equal(1, cavity.Starts);
            Assert.Equal(1, valuesChanged);
            Assert.Equal(0.52, model.MeasuredValue);
            Assert.Equal("Calibration complete", model.Message);
            Assert.True(viewModel.StartCommand.CanExecute(null));

            // A completion without a new start still updates the message, here for the incomplete
            // result.
            cavity.Complete(0.2, CalibrationResult.UnCompleet);
            Assert.Equal("Calibration incomplete", model.Message);

            // Removing the probe sets its own message and disables Start again.
            probe.Insert(false);
            Assert.Equal("Probe removed.", model.Message);
            Assert.False(viewModel.StartCommand.CanExecute(null));
        }

        [Fact]
        public void WidebandActivation_BootsTheImpedanceProgram_OnlyWhereTheHostSaysImpedanceIsSupported()
        {
            var hardware = new Hardware();
            var boot = new Booter();
            hardware.Parts[typeof(IBoot)] = boot;

            // With false as the second argument BootImpedance boots nothing; with true it boots
            // the impedance group exactly once.
            HardwareHelper.Initialize(hardware, false);
            HardwareHelper.BootImpedance();
            Assert.Empty(boot.Booted);

            HardwareHelper.Initialize(hardware, true);
            HardwareHelper.BootImpedance();
            Assert.Equal(MeasurementGroup.ImpedanceMeasurement, Assert.Single(boot.Booted));
            // Handing null back clears the static hardware, so it does not carry into other tests.
            HardwareHelper.Initialize((IGeneralHardware)null, false);
        }
    }
}
