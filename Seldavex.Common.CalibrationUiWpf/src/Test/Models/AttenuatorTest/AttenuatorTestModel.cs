/*
 * Wraps a hardware attenuator test measurement for the calibration UI. It builds one OutputChannel
 * per attenuator output and keeps the channels in step with the hardware. Start starts the
 * measurement, resets every channel, then launches a background monitor thread. Stop halts the
 * thread before stopping the measurement.
 */
using Seldavex.Common.CalibrationUiWpf.ValueHandlers;
using Seldavex.Common.HardwareTools.Models;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.ThreadingTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using System.Linq;
using System.Threading;

namespace Seldavex.Common.CalibrationUiWpf.Test.Models.AttenuatorTest
{
    public class AttenuatorTestModel
    {
        private readonly IAttenuatorTest attenuatorTest;
        private readonly SimpleThread extendedRangeMonitorThread;
        private readonly IOutputAttenuator[] attenuatorTestOutputs;

        public AttenuatorTestModel(HardwareModel hardwareModel, ServiceModeHandler serviceModeHandler)
        {
            attenuatorTest = hardwareModel.CreateMeasurement<IAttenuatorTest>();
            attenuatorTestOutputs = attenuatorTest.Outputs;

            // Channels are built from attenuatorTestOutputs in the same order. Index i of
            // OutputChannels therefore matches index i of the outputs, which the monitor loop
            // relies on.
            OutputChannels = attenuatorTestOutputs
                .Select(attenuator => new OutputChannel(attenuator, serviceModeHandler, attenuatorTest))
                .ToArray();

            // The thread is only created here; it runs nothing until Start calls
            // extendedRangeMonitorThread.Start().
            extendedRangeMonitorThread = new SimpleThread("Extended Range Monitor Thread", ExtendedRangeMonitorMethod, ThreadPriority.Normal);
        }

        public OutputChannel[] OutputChannels { get; }
        

        public void Start()
        {
            attenuatorTest.Start();

            // Each channel is reset after the measurement has started and before monitoring
            // begins.
            OutputChannels.ForEach(channel => channel.Reset());

            extendedRangeMonitorThread.Start();
        }

        public void Stop()
        {
            extendedRangeMonitorThread.Stop();

            attenuatorTest.Stop();
        }

        private void ExtendedRangeMonitorMethod(ManualResetEvent quitEvent)
        {
            // WaitOne(100) returns false on timeout, so each attenuator's extended-range flag is
            // copied to its channel about every 100 ms. The loop ends once quitEvent is signalled.
            while (!quitEvent.WaitOne(100))
            {
                attenuatorTestOutputs.ForEach((attenuator, i) =>
                    OutputChannels[i].ExtendedRange = attenuator.ExtentedRange);
            }
        }
    }
}
