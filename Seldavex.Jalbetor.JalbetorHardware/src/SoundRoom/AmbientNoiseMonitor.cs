/*
 * Streams ambient-noise readings from the device's first microphone as eight band values per
 * event. Start registers the OctaveBandMeasured handler, routes Microphone1 to the measure input
 * and enables the VU meter. Stop undoes these steps in reverse order. Each event is decoded by
 * OnOctaveBandMeasured and passed on through NewAmbientNoiseData.
 */
using System;
using System.IO;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.SoundRoom;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.SoundRoom
{
    internal class AmbientNoiseMonitor : IAmbientNoiseMonitor
    {
        private readonly CommunicationHelper communicationHelper;
        /// <summary>
        /// The event starts with an empty handler, so it can be raised with no subscribers and
        /// needs no null check.
        /// </summary>
        public event Action<double[]> NewAmbientNoiseData = a => { };
        public bool IsSupported { get { return true; }}
        private readonly MicrophoneConverter microphoneConverter = new MicrophoneConverter();

        public AmbientNoiseMonitor(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public void Start()
        {
            // The handler is registered before the commands are sent, so an event that arrives
            // just after them still has a receiver.
            communicationHelper.SetEventReceiver(Event.OctaveBandMeasured, OnOctaveBandMeasured);
            communicationHelper.SendCommand(Command.SetMeasureInput, microphoneConverter[InputTransducer.Microphone1], false);
            communicationHelper.SendCommand(Command.SetVuMeter, (byte)3); 
        }

        public void Stop()
        {
            communicationHelper.SendCommand(Command.SetVuMeter, (byte)0);
            communicationHelper.RemoveEventReceiver(Event.OctaveBandMeasured);
            communicationHelper.SendCommand(Command.SetMeasureInput, microphoneConverter[InputTransducer.Off], false);
        }

        private void OnOctaveBandMeasured(UInt16 command, Parameters parameters, Stream data, Int32 dataLength)
        {
            // The eight values are read in payload order as signed tenths, so a raw 653 becomes
            // 65.3 and -15 becomes -1.5.
            var bands = new[] {
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
                parameters.ReadInt16() / 10.0,
            };
            NewAmbientNoiseData(bands);
        }
    }
}
