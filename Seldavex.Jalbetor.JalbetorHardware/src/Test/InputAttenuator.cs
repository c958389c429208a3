/*
 * Controls one input gain channel of the device, expressed as a damping from 0 up to 47.5. A
 * Damping change is sent only while running. Switching Running on resends the stored damping, and
 * switching it off sends gain 0. VU readings are forwarded through VuMeterData.
 */
using System;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace Seldavex.Jalbetor.JalbetorHardware.Test
{
    internal class InputAttenuator : IInputAttenuator
    {
        private const Double MaximumDamping = 47.5;

        private readonly CommunicationHelper communicationHelper;
        private readonly int index;
        private Boolean running;

        private Double damping = MaximumDamping;
        public event VuMeterDelegate VuMeterData = a => { };

        public InputAttenuator(CommunicationHelper communicationHelper, int index)
        {
            this.communicationHelper = communicationHelper;
            this.index = index;
        }

        public Boolean Running
        {
            set
            {
                // Setting the current state again sends nothing.
                if (running == value) return;
                running = value;
                if (running) Start();
                else Stop();
            }
        }

        public DirectInputTransducer Input {
            get { return DirectInputTransducer.Off; }
            set { throw new NotSupportedException(); }
        }

        public double Damping
        {
            get { return damping; }
            set
            {
                damping = value;
                // Gain is twice the remaining headroom, sent on a channel numbered from 1. Damping
                // 47.5 gives 0, 20 gives 55 and 0 gives 95; Convert.ToInt16 rounds half to even,
                // so 20.25 gives 54.
                if (running) communicationHelper.SendCommand(Command.SetInputGain, (short)(index + 1), Convert.ToInt16((MaximumDamping - damping) * 2));
            }
        }
        double IInputAttenuator.MaximumDamping => MaximumDamping;

        public bool MeasureFft
        {
            get { return false;}
            set { throw new NotSupportedException(); }
        }

        public Boolean? Boost25dB
        {
            get { return null; }
            // Any value written here is discarded.
            set { }
        }

        public void SetVuMeterData(float value)
        {
            VuMeterData(value);
        }

        private void Start()
        {
            // Assigning the property to itself reruns its setter, which sends the stored damping
            // now that running is true.
            Damping = damping;
        }

        private void Stop()
        {
            // Sends 0, the gain of full damping, so the stopped input is closed.
            communicationHelper.SendCommand(Command.SetInputGain, (short)(index + 1), Convert.ToInt16(0.0));
        }
    }
}
