using System;
using System.Linq;
using Seldavex.Common.CalibrationUiWpf.HitRem.Models;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Xunit;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.UsbCommunication;

namespace CalibrationUiWpf.Tests
{
    // The HitRem and battery screens. All but one are WPF user controls whose logic lies in their code-behind, which
    // does not load under Mono (followed by reading only); the microphone test view keeps its logic in a model, driven
    // here as the view's Activate joins it, over the hardware the caller hands in: 011's RA360 on the simulated unit.
    public class HitRemAndBatteryTests : IDisposable
    {
        private readonly JalbetorHardwareModel model;

        public HitRemAndBatteryTests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
            model = new JalbetorHardwareModel(new ProductIdList(new[] { JalbetorDevice.RA360 }));
        }

        public void Dispose() => model.Disconnect();

        [Fact]
        public void MicrophoneTestView_OffersTheUnitsInputs_SendsTheChosenInputAndGain_AndShowsItsLevelUntilLeft()
        {
            var unit = SimulatedDevice.Devices.OfType<JalbetorDevice>().Single(d => d.ProductId == JalbetorDevice.RA360);
            MenuModelTests.WaitUntil(() => model.IsConnected);
            // What MicrophoneTestView.Activate does: the measurement, its model as the view's data, then Start.
            var measurement = model.Hardware.CreateMeasurement<IMicrophoneTest>();
            var viewModel = new MicrophoneTestModel(measurement);
            measurement.Start();
            unit.Sound[7] = 60;

            Assert.Equal(measurement.SupportedTransducers, viewModel.SupportedMicrophones);
            Assert.Contains(InputTransducer.ProbeMicrophone, viewModel.SupportedMicrophones);
            viewModel.InputTransducer = InputTransducer.ProbeMicrophone;
            viewModel.IsGainOn = true;
            // The probe microphone holds a calibration of -1.5 dB; with the gain off its pad takes 20 dB.
            MenuModelTests.WaitUntil(() => viewModel.Measured == 58.5);
            viewModel.IsGainOn = false;
            MenuModelTests.WaitUntil(() => viewModel.Measured == 38.5);
            Assert.Equal(InputTransducer.ProbeMicrophone, measurement.InputTransducer);

            // Deactivate: the model lets go of the measurement before it stops.
            viewModel.Dispose();
            measurement.IsGainOn = true;
            System.Threading.Thread.Sleep(200);
            Assert.Equal(38.5, viewModel.Measured);
            measurement.Stop();
            Assert.Equal(0, unit.MeterMode);
        }
    }
}
