/*
 * Builds a hardware model over the simulated devices and checks the audiometer and test screens'
 * models and measurement calls against the state the simulated device records. Each test gets a
 * fresh model, because xUnit builds a new class instance per test. The constructor loads the
 * simulated devices and lists only product id 19, and Dispose disconnects the model. Connection
 * and some device reports come in after a call returns, so tests poll with
 * MenuModelTests.WaitUntil. They then drive a model or measurement and read back the device's
 * channels, meter mode or patient button, or the values the model reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Common.CalibrationUiWpf.Audiometer;
using Seldavex.Common.CalibrationUiWpf.Test.Models;
using Seldavex.Common.CalibrationUiWpf.Test.Models.AttenuatorTest;
using Seldavex.Common.CalibrationUiWpf.ValueHandlers;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Xunit;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.UsbCommunication;

namespace CalibrationUiWpf.Tests
{
    // The non-WPF logic of the audiometer and test screens (job 2) over the simulated AD528: the signal list of
    // Transducer Calibration and the standard window, the outputs Transducer Calibration offers, the patient response
    // model and the audiometer of the patient response screens, the attenuator channels and model. The screens
    // themselves are WPF controls: where a test follows one, it makes the hardware calls its handlers make.
    public class AudiometerScreenTests : IDisposable
    {
        /// <summary>
        /// The connected model is used by every step of one test and is disconnected when the
        /// test's instance is disposed.
        /// </summary>
        private readonly JalbetorHardwareModel model;

        public AudiometerScreenTests()
        {
            // NoDevice is static and MenuModelTests sets it to true for its offline test. Test
            // parallelization is off for the assembly, so it is reset here before the devices are
            // loaded.
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            // Only product id 19 is listed, which limits the devices this model may connect to.
            model = new JalbetorHardwareModel(new ProductIdList(new[] { 19 }));
        }

        /// <summary>
        /// Runs after every test, since xUnit disposes each test class instance.
        /// </summary>
        public void Dispose() => model.Disconnect();

        /// <summary>
        /// Single throws if the simulated devices hold no such device or more than one, so a test
        /// fails at once rather than reading another device's state.
        /// </summary>
        private static JalbetorDevice AD528 => SimulatedDevice.Devices.OfType<JalbetorDevice>().Single(d => d.ProductId == JalbetorDevice.AD528);

        [Fact]
        public void SignalList_ShowsEverySignalOfTheAD528Standard_AndMarksChangedValuesByTheirKey()
        {
            // The standard is only queried once the model reports a connection.
            MenuModelTests.WaitUntil(() => model.IsConnected);
            var standard = model.GetInterface<IAudiometerStandard>();
            var infos = standard.GetCalibrationInfo(TransducerType.TDH39, FreeFieldMode.Plug, 0);
            // Each info becomes a row of the signal list, built the way the screen builds it.
            var wrappers = infos.Select(info => new SignalWrapper(info, false)).ToList();

            Assert.Contains("Tone 1000 Hz", wrappers.Select(wrapper => wrapper.Text));
            Assert.Contains("Narrowband noise 1000 Hz", wrappers.Select(wrapper => wrapper.Text));
            Assert.Contains("Warble 1000 Hz", wrappers.Select(wrapper => wrapper.Text));

            var tone = wrappers.First(wrapper => wrapper.Signal == SignalType.Tone);
            // Marking a row appends an asterisk to its text. Its key pairs the given output with
            // the row's own info, so the keys for the left and right phones differ.
            tone.IsMarked = true;
            Assert.EndsWith("*", tone.Text);
            Assert.Equal(new OutputCalibrationKey(OutputTransducer.PhoneLeft, tone.Info), tone.CreateCalibrationKey(OutputTransducer.PhoneLeft));
            Assert.NotEqual(new OutputCalibrationKey(OutputTransducer.PhoneRight, tone.Info), tone.CreateCalibrationKey(OutputTransducer.PhoneLeft));
        }

        [Fact]
        public void PatientResponseModel_FollowsTheAD528ResponseButton_WhileStarted()
        {
            // The model is created before the connection completes, and Start is called only after
            // it.
            var patientResponse = new PatientResponseTestModel(model);
            MenuModelTests.WaitUntil(() => model.IsConnected);
            patientResponse.Start();

            // A press reaches the model as the left response only; the right response stays false
            // throughout.
            AD528.PatientButton(true);
            MenuModelTests.WaitUntil(() => patientResponse.LeftPatientResponse);
            AD528.PatientButton(false);
            MenuModelTests.WaitUntil(() => !patientResponse.LeftPatientResponse);
            Assert.False(patientResponse.RightPatientResponse);

            // After Stop a new press must not reach the model. There is no condition to poll for,
            // so a fixed 200 ms sleep gives any late report time to arrive.
            patientResponse.Stop();
            AD528.PatientButton(true);
            System.Threading.Thread.Sleep(200);
            Assert.False(patientResponse.LeftPatientResponse);
        }

        [Fact]
        public void AttenuatorChannel_WritesItsSettingsToTheAD528Attenuator()
        {
            MenuModelTests.WaitUntil(() => model.IsConnected);
            var attenuatorTest = model.CreateMeasurement<IAttenuatorTest>();
            var attenuator = attenuatorTest.Outputs[0];
            // The first output is wrapped in a channel with ServiceModeHandler(false); a second
            // channel built with true further down shows what that argument changes.
            var channel = new OutputChannel(attenuator, new ServiceModeHandler(false), attenuatorTest);
            // A non-default frequency is set first so that Reset visibly writes 1000 Hz back.
            attenuator.Frequency = 250;

            channel.Reset();

            // Reset writes 1000 Hz, level 120 and the left output straight to the attenuator, and
            // the channel offers exactly the measurement's supported outputs.
            Assert.Equal(1000, attenuator.Frequency);
            Assert.Equal(120, attenuator.AttenuatorLevel);
            Assert.Equal(DirectOutputTransducer.Left, attenuator.Output);
            Assert.Equal(attenuatorTest.SupportedOutputs, channel.Outputs);

            // Channel properties pass straight through to the attenuator, with no wait needed
            // before reading them back.
            channel.AttenuatorLevel = 60;
            channel.ToneSwitch = true;

            Assert.Equal(60, attenuator.AttenuatorLevel);
            Assert.True(attenuator.ToneSwitch);
            // With false, the frequency list lacks 1037 and the second level is 5. With true, 1037
            // is listed and the second level is 1.
            Assert.DoesNotContain(1037, channel.Frequencies);
            Assert.Equal(5, channel.AttenuatorLevels[1]);
            var service = new OutputChannel(attenuator, new ServiceModeHandler(true), attenuatorTest);
            Assert.Contains(1037, service.Frequencies);
            Assert.Equal(1, service.AttenuatorLevels[1]);
        }

        [Fact]
        public void TransducerCalibration_OffersTheOutputsThatHaveATransducer_EachWithTheSignalsOfItsStandard_AndTheUnitsValueForOne()
        {
            MenuModelTests.WaitUntil(() => model.IsConnected);
            // As TransducerCalibration.Activate chooses its outputs (the AD528 reads no plug ids) and lists their signals.
            Assert.Null(model.GetInterface<IUniqueIdReader>());
            var setup = model.GetInterface<ICalibrationSetup>();
            var standard = model.CreateMeasurement<IAudiometerCalibration>().Standard;
            // Outputs whose transducer type is None are left out, which leaves both phones and
            // both free-field outputs, in the setup's order.
            var offered = setup.SupportedOutputs.Where(output => setup.GetTransducerSetup(output).TransducerType != TransducerType.None).ToArray();

            Assert.Equal(new[] { OutputTransducer.PhoneLeft, OutputTransducer.PhoneRight, OutputTransducer.FreeFieldInternal, OutputTransducer.FreeFieldExternal }, offered);
            // Every offered output's transducer type yields a non-empty signal list.
            Assert.All(offered, output => Assert.NotEmpty(standard.GetCalibrationInfo(setup.GetTransducerSetup(output).TransducerType, FreeFieldMode.Plug, 0)));

            // Choosing the 1 kHz tone of the left phone's list (as OnSignalChanged does) gives the unit's value for it.
            var tone = standard.GetCalibrationInfo(setup.GetTransducerSetup(OutputTransducer.PhoneLeft).TransducerType, FreeFieldMode.Plug, 0)
                .First(info => info.Signal == SignalType.PureTone && info.Frequency == 1000);
            // This is a fresh measurement, separate from the one whose Standard was read above.
            var measurement = model.CreateMeasurement<IAudiometerCalibration>();
            measurement.Output = OutputTransducer.PhoneLeft;
            measurement.Signal = tone.Signal;
            measurement.Frequency = tone.Frequency;
            measurement.Filter = tone.Filter;
            // The level is written as double.MinValue before UpdateConfiguration; the value read
            // back afterwards is compared to three decimal places.
            measurement.CalibrationLevel = double.MinValue;
            measurement.UpdateConfiguration();
            Assert.Equal(2.5, measurement.CalibrationValue, 3);
        }

        [Fact]
        public void AttenuatorModel_RunsTheAD528AttenuatorTest_WithItsSignals_UntilStopped()
        {
            MenuModelTests.WaitUntil(() => model.IsConnected);
            var test = new AttenuatorTestModel(model, new ServiceModeHandler(false));
            var channel = test.OutputChannels[0];
            // The first channel offers exactly these eight signals, in this order.
            Assert.Equal(new[] { TestSignal.SI, TestSignal.SI25, TestSignal.PT, TestSignal.WhiteNoise, TestSignal.Sinus, TestSignal.FF1, TestSignal.FF2, TestSignal.Arbitrary },
                channel.Signals);

            // Signal and tone switch are changed after Start. The device state is read at once
            // after that, while the channel's sound state is polled.
            test.Start();
            channel.Signal = TestSignal.PT;
            channel.ToneSwitch = true;

            Assert.Equal(3, AD528.MeterMode);
            var played = AD528.Channels[0];
            // The pure tone at 1 kHz (index 4) on the left phone, 100 dB (120 less the 20 below the extended range).
            Assert.Equal(new[] { 1, 4, 0, 1, 1000 }, new int[] { played.Signal, played.FrequencyIndex, played.Output, played.Tone, played.Level });
            MenuModelTests.WaitUntil(() => channel.SoundState);

            // Stop puts the meter mode back to 0 and switches the first channel's tone off; the
            // sound state then clears later.
            test.Stop();
            Assert.Equal(0, AD528.MeterMode);
            Assert.Equal(0, AD528.Channels[0].Tone);
            MenuModelTests.WaitUntil(() => !channel.SoundState);
        }

        [Fact]
        public void PatientResponseScreens_TheStartedAudiometerTellsTheAD528ResponseButtonAsTheLeftResponse()
        {
            MenuModelTests.WaitUntil(() => model.IsConnected);
            var audiometer = model.CreateMeasurement<IAudiometer>();
            var responses = new List<PatientResponse>();
            // The handler collects every response in arrival order.
            audiometer.OnPatientResponse += responses.Add;

            // No wait is made between the presses and Stop, so the list holds only what arrived by
            // then. The press after Stop must not add a third entry.
            audiometer.Start();
            AD528.PatientButton(true);
            AD528.PatientButton(false);
            audiometer.Stop();
            AD528.PatientButton(true);

            Assert.Equal(new List<PatientResponse> { PatientResponse.LeftPatientResponseActive, PatientResponse.LeftPatientResponseInactive }, responses);
        }
    }
}
