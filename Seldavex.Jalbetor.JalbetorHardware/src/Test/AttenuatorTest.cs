/*
 * Drives the device's attenuator calibration test: two output attenuators, an optional talkback
 * input attenuator, and the monitor and talkback levels. The constructor fixes the supported
 * outputs and the attenuator set from HardwareFeatures. Start registers the PresentationChanged
 * and VuMeter handlers, enables the VU meter and switches everything on through SetRunning. Level
 * and monitor output changes reach the device only while running. Device events fan out to the
 * attenuators: presentation state goes to the outputs and VU readings go to the inputs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using Seldavex.Jalbetor.JalbetorHardware.Test.JalbetorMonitorControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Test
{
    /// <summary>
    /// Represents interface for Jalbetor's attenuator tests (calibration)
    /// </summary>
    internal class AttenuatorTest : IAttenuatorTest, IMeasurement
    {
        #region Fields
        private readonly CommunicationHelper communicationHelper;
        private readonly HardwareFeatures hardwareFeatures;
        
        private Double monitorLevel;
        private Double talkBackLevel;

        private readonly DirectOutputTransducer[] basicOutputs;

        private readonly Dictionary<Pids, DirectOutputTransducer[]> additionalOutputs;

        private readonly OutputAttenuator[] outputAttenuators;
        private readonly InputAttenuator[] inputAttenuators;

        private readonly IJalbetorMonitorControl monitorControl;
        #endregion

        public AttenuatorTest(CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures, ComponentsFactory componentsFactory)
        {
            this.communicationHelper = communicationHelper;
            this.hardwareFeatures = hardwareFeatures;
            // Every product has the phones; the others add the outputs they have.
            basicOutputs = new[] { DirectOutputTransducer.Off, DirectOutputTransducer.Left, DirectOutputTransducer.Right };
            // The table is keyed by product id. GetSupportedOutputs looks up the current Pid here,
            // and a Pid with no entry makes that lookup throw KeyNotFoundException during
            // construction.
            additionalOutputs = new Dictionary<Pids, DirectOutputTransducer[]>
            {
                [Pids.AD528] = new[] { DirectOutputTransducer.Bone, DirectOutputTransducer.LeftInsert, DirectOutputTransducer.RightInsert,
                    DirectOutputTransducer.FreeField, DirectOutputTransducer.FreeField1, DirectOutputTransducer.FreeField2 },
                [Pids.MA33] = new[] { DirectOutputTransducer.Bone, DirectOutputTransducer.FreeField },
                [Pids.Pilot] = new[] { DirectOutputTransducer.Bone },
                [Pids.RA360] = new DirectOutputTransducer[0]
            };
            // The list is computed once, so it reflects the Pid at construction; for MA33 it is
            // Off, Left, Right, Bone and FreeField.
            SupportedOutputs = GetSupportedOutputs().ToArray();
            // Two output channels; the talkback microphone is the one input.
            outputAttenuators = new[] { new OutputAttenuator(communicationHelper, 0), new OutputAttenuator(communicationHelper, 1) };
            // Without talkback the input array is empty, so OnVuMeter reads nothing and the input
            // loops in SetRunning do nothing.
            inputAttenuators = hardwareFeatures.HasTalkback ? new[] { new InputAttenuator(communicationHelper, 0) } : new InputAttenuator[0];
            Outputs = outputAttenuators;
            Inputs = inputAttenuators;
            monitorControl = componentsFactory.CreateJalbetorMonitorControl();
            // Changes to the monitor output are passed to UpdateMonitorOutput, which ignores them
            // until the test is running.
            MonitorOutput = componentsFactory.CreateMonitorOutputControl(UpdateMonitorOutput);
        }
        #region Interfaces
        /// <summary>
        /// This is an iterator, so Pid is checked on each enumeration; AD528 yields eight signals
        /// and other products yield the first five.
        /// </summary>
        public IEnumerable<TestSignal> SupportedSignals {get
        {
            yield return TestSignal.SI;
            yield return TestSignal.SI25;
            yield return TestSignal.PT;
            yield return TestSignal.WhiteNoise;
            yield return TestSignal.Sinus;

            if (hardwareFeatures.Pid == Pids.AD528) {
                yield return TestSignal.FF1;
                yield return TestSignal.FF2;
                yield return TestSignal.Arbitrary;
            }
        }}
        public DirectInputTransducer[] SupportedInputs {get { return new DirectInputTransducer[0]; }}
        public DirectOutputTransducer[] SupportedOutputs {private set; get; }

        private IEnumerable<DirectOutputTransducer> GetSupportedOutputs()
        {
            return basicOutputs.Concat(additionalOutputs[hardwareFeatures.Pid]);
        }

        public IInputAttenuator[] Inputs {private set; get;}
        public IOutputAttenuator[] Outputs { get; private set; }

        public double MonitorLevel
        {
            get { return monitorLevel; }

            set
            {
                // The level is stored even while stopped, so UpdateMonitorOutput can resend it
                // later; only a running test sends it straight to the monitor control.
                monitorLevel = value;
                if (Running) monitorControl.UpdateMonitor(value);
            }
        }

        public double TalkBackLevel
        {
            get { return talkBackLevel; }
            set
            {
                talkBackLevel = value;
                if (Running) monitorControl.UpdateTalkBack(value);
            }
        }

        public IMonitorOutput MonitorOutput { get; private set; }
        public IMonitorOutput AssistantMonitorOutput {get { return null; }}

        public double FftFrequencyStep
        {
            get { throw new NotSupportedException(); }
        }

        public int FftPoints
        {
            get { throw new NotSupportedException(); }
        }

        public Boolean FftActive
        {
            get { throw new NotSupportedException(); }
        }

        public event FftMultiInputsMeasurementDelegate NewFft ;

        public int MeasurementId
        {
            get { return 0x40000006; }
        }

        public Type GetInterfaceType
        {
            get { return typeof (IAttenuatorTest); }
        }

        /// <summary>
        /// Only two feature names are recognised, and the match is case-sensitive; any other name
        /// yields false.
        /// </summary>
        public bool GetFeatureSupported(string name)
        {
            switch (name)
            {
                case "No TalkBack":
                    return !hardwareFeatures.HasTalkback;
                case "MonitorOutput":
                    return MonitorOutput.SupportedOutputs.Any();
                default:
                    return false;
            }
        }

        public Boolean Running {get; private set;}

        public void Start()
        {
            communicationHelper.SetEventReceiver(Event.PresentationChanged, OnPresentationChanged);
            communicationHelper.SetEventReceiver(Event.VuMeter, OnVuMeter);
            communicationHelper.SendCommand(Command.SetVuMeter, (byte) 3);

            // SetRunning starts the attenuators and, by assigning the monitor output, sends the
            // stored monitor and talkback levels.
            SetRunning(true);
        }

        public void Stop()
        {
            // When the test is not running or the device is disconnected, nothing is sent and
            // Running keeps its value.
            if (!Running || !communicationHelper.IsConnected) return;

            // Running is cleared first, which makes the monitor output assignment inside
            // SetRunning do nothing, because UpdateMonitorOutput returns when not running. The
            // attenuators still get their stop commands here.
            SetRunning(false);

            communicationHelper.SendCommand(Command.SetVuMeter, (byte) 0);
            communicationHelper.RemoveEventReceiver(Event.PresentationChanged);

            communicationHelper.TurnOffMonitor(hardwareFeatures);

            if (hardwareFeatures.HasTalkback) {
                // Talkback is reset on both channels 1 and 2, the two values GeneralMonitorControl
                // switches between.
                communicationHelper.SendCommand16Bit(Command.SetTalkback, 1, 0, 60);
                communicationHelper.SendCommand16Bit(Command.SetTalkback, 2, 0, 60);
            }
        }

        public event EndMeasurementDelegate EndMeasurement;
        #endregion
        #region Private functions
        private void SetRunning(Boolean newState)
        {
            // Running is set before the monitor output is assigned below, because that assignment
            // runs UpdateMonitorOutput, whose guard depends on it.
            Running = newState;
            outputAttenuators.ForEach(attenuator => attenuator.Running = newState);
            inputAttenuators.ForEach(attenuator => attenuator.Running = newState);

            // On both start and stop, the monitor output is reset to the first supported one, or
            // to the enum default if there is none.
            MonitorOutput.Output = MonitorOutput.SupportedOutputs.FirstOrDefault();
        }

        /// <summary>
        /// The payload is read strictly in sequence. Seven leading bytes, unused here, must be
        /// consumed before the two per-output flags, which are separated by two skipped bytes.
        /// </summary>
        private void OnPresentationChanged(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // ReSharper disable once UnusedVariable
            var generatorPresentationOn = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var microphonePresentationOn = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var vibratorPresentationOn = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var inputSignalSwitchOn = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var signalPresentationChoice = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var lateralizationChoice = parameters.ReadByte();
            // ReSharper disable once UnusedVariable
            var lateralizationPresentationSwitchOn = parameters.ReadByte();

            var currentOn = new Boolean[2];
            currentOn[0] = parameters.ReadBoolean();
            // These two bytes between the flags are skipped to keep the read position aligned.
            parameters.ReadByte();
            parameters.ReadByte();
            currentOn[1] = parameters.ReadBoolean();

            // Attenuator i receives currentOn[i] and raises its SoundChange event with it.
            outputAttenuators.ForEach((attenuator, i) => attenuator.NotifySoundChanged(currentOn[i]));
        }

        private void OnVuMeter(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            // One float is read per input attenuator, in array order; with no talkback nothing is
            // read.
            inputAttenuators.ForEach(attenuator => attenuator.SetVuMeterData(parameters.ReadSingle()));
        }

        private void UpdateMonitorOutput(MonitorOutput value)
        {
            // While stopped the change is dropped; SetRunning assigns the output again on the next
            // start.
            if (!Running) return;
            // The output is set first because the calls below address the channel derived from it;
            // in GeneralMonitorControl the other channel is switched off and this one is updated.
            monitorControl.Output = value;

            monitorControl.TurnOffOther();
            monitorControl.UpdateMonitor(monitorLevel);
            monitorControl.UpdateTalkBack(talkBackLevel);
        }

        #endregion
    }
}
