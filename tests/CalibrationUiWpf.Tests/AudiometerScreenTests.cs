using System;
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
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.UsbCommunication;

namespace CalibrationUiWpf.Tests
{
    // The non-WPF logic of the audiometer and test screens (job 2) over the simulated AD528: the signal list of
    // Transducer Calibration and the standard window, the patient response model and the attenuator channels.
    public class AudiometerScreenTests : IDisposable
    {
        private readonly JalbetorHardwareModel model;

        public AudiometerScreenTests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            model = new JalbetorHardwareModel(new ProductIdList(new[] { 19 }));
        }

        public void Dispose() => model.Disconnect();

        private static JalbetorDevice AD528 => SimulatedDevice.Devices.OfType<JalbetorDevice>().Single(d => d.ProductId == JalbetorDevice.AD528);

        [Fact]
        public void SignalList_ShowsEverySignalOfTheAD528Standard_AndMarksChangedValuesByTheirKey()
        {
            MenuModelTests.WaitUntil(() => model.IsConnected);
            var standard = model.GetInterface<IAudiometerStandard>();
            var infos = standard.GetCalibrationInfo(TransducerType.TDH39, FreeFieldMode.Plug, 0);
            var wrappers = infos.Select(info => new SignalWrapper(info, false)).ToList();

            Assert.Contains("Tone 1000 Hz", wrappers.Select(wrapper => wrapper.Text));
            Assert.Contains("Narrowband noise 1000 Hz", wrappers.Select(wrapper => wrapper.Text));
            Assert.Contains("Warble 1000 Hz", wrappers.Select(wrapper => wrapper.Text));

            var tone = wrappers.First(wrapper => wrapper.Signal == SignalType.Tone);
            tone.IsMarked = true;
            Assert.EndsWith("*", tone.Text);
            Assert.Equal(new OutputCalibrationKey(OutputTransducer.PhoneLeft, tone.Info), tone.CreateCalibrationKey(OutputTransducer.PhoneLeft));
            Assert.NotEqual(new OutputCalibrationKey(OutputTransducer.PhoneRight, tone.Info), tone.CreateCalibrationKey(OutputTransducer.PhoneLeft));
        }

        [Fact]
        public void PatientResponseModel_FollowsTheAD528ResponseButton_WhileStarted()
        {
            var patientResponse = new PatientResponseTestModel(model);
            MenuModelTests.WaitUntil(() => model.IsConnected);
            patientResponse.Start();

            AD528.PatientButton(true);
            MenuModelTests.WaitUntil(() => patientResponse.LeftPatientResponse);
            AD528.PatientButton(false);
            MenuModelTests.WaitUntil(() => !patientResponse.LeftPatientResponse);
            Assert.False(patientResponse.RightPatientResponse);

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
            var channel = new OutputChannel(attenuator, new ServiceModeHandler(false), attenuatorTest);
            attenuator.Frequency = 250;

            channel.Reset();

            Assert.Equal(1000, attenuator.Frequency);
            Assert.Equal(120, attenuator.AttenuatorLevel);
            Assert.Equal(DirectOutputTransducer.Left, attenuator.Output);
            Assert.Equal(attenuatorTest.SupportedOutputs, channel.Outputs);

            channel.AttenuatorLevel = 60;
            channel.ToneSwitch = true;

            Assert.Equal(60, attenuator.AttenuatorLevel);
            Assert.True(attenuator.ToneSwitch);
            Assert.DoesNotContain(1037, channel.Frequencies);
            Assert.Equal(5, channel.AttenuatorLevels[1]);
            var service = new OutputChannel(attenuator, new ServiceModeHandler(true), attenuatorTest);
            Assert.Contains(1037, service.Frequencies);
            Assert.Equal(1, service.AttenuatorLevels[1]);
        }
    }
}
