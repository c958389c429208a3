/*
 * Runs output attenuator calibration for two channels. Start turns off the monitor, marks
 * calibration as running and reads each channel's offset and gain from the device. While it runs,
 * every change to Channel, Level, Offset or Gain immediately sends the selected channel's computed
 * DAC value. Stop leaves calibration and stores the 0 dB and -60 dB values computed from the
 * current offsets and gains.
 */
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Hardware
{
    class OutputCalibration : IOutputCalibration
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly HardwareFeatures hardwareFeatures;
        private int channel;
        private int level;
        /// <summary>
        /// Per-channel values indexed by Channel, which must be 0 or 1; they stay zero until Start
        /// reads them.
        /// </summary>
        private readonly short[] offsetValues = new short[2];
        private readonly float[] gainValues = new float[2];
        /// <summary>
        /// Divides the raw drop between the 0 dB and -60 dB readings to give the gain.
        /// </summary>
        private const float GainReference = 1575f;

        public OutputCalibration(CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures)
        {
            this.communicationHelper = communicationHelper;
            this.hardwareFeatures = hardwareFeatures;
            Channel = 0; //Will call UpdateValues, which depend upon the above values
        }

        #region IOutputCalibration Members
        public int ChannelCount => 2;

        public int Channel
        {
            get => channel;
            set { channel = value; UpdateValues(); }
        }
        public int Level
        {
            get => level;
            set { level = value; UpdateValues(); }
        }

        public short Offset
        {
            get => offsetValues[Channel];
            set { offsetValues[Channel] = value; UpdateValues(); }
        }

        public float Gain
        {
            get => gainValues[Channel];
            set { gainValues[Channel] = value; UpdateValues(); }
        }

        public short Thd { get; set; }
        
        public IEnumerable<short> OffsetLimits => null;

        public IEnumerable<float> GainLimits => null;

        public IEnumerable<short> ThdLimits => null;
        #endregion

        #region IMeasurement Members
        public int MeasurementId => 0x40000002;

        public System.Type GetInterfaceType => typeof(IOutputCalibration);

        public bool GetFeatureSupported(string name) { return false; }

        public bool Running { get; private set; }

        public void Start()
        {
            communicationHelper.TurnOffMonitor(hardwareFeatures);

            Running = true;

            var parameters = communicationHelper.SendCommand(Command.EnterAttenuatorCalibration);
            ReadValues(ref parameters, out offsetValues[0], out gainValues[0]);
            ReadValues(ref parameters, out offsetValues[1], out gainValues[1]);
        }

        public void Stop()
        {
            Running = false;

            // Sends both channels' 0 dB and -60 dB values, in the same per-channel order in which
            // Start read them.
            communicationHelper.SendCommand(Command.ExitStoreAttenutorDacLevels,
                GetAttenuatorValue(0, 0),
                GetAttenuatorValue(0, -60),
                GetAttenuatorValue(1, 0),
                GetAttenuatorValue(1, -60));
        }

        public event EndMeasurementDelegate EndMeasurement;
        #endregion


        private void UpdateValues()
        {
            // Before Start or after Stop, setters only change the stored values and nothing is
            // sent to the device.
            if (!Running) return;

            var channel = Channel;
            // The array covers both channels, but only the selected one is filled; the other entry
            // is sent as zero.
            var parameterArray = new short[2];
            parameterArray[channel] = GetAttenuatorValue(channel, level);
            communicationHelper.SendCommand(Command.SetAttenuatorDac, parameterArray);
        }

        private short GetAttenuatorValue(int index, double newLevel)
        {
            // Linear in dB between the two readings: with offset 1000 and gain 1.0, level 0 gives
            // 1000 and level -60 gives 1000 - 1575 = -575. Convert.ToInt16 rounds and throws
            // OverflowException for results outside the short range.
            return System.Convert.ToInt16(offsetValues[index] + newLevel * gainValues[index] / 60.0 * GainReference);
        }

        private static void ReadValues(ref Parameters parameters, out short offset, out float gain)
        {
            offset = parameters.ReadInt16(); // Baseline
            var valueAtMinus60Db = parameters.ReadInt16(); // dBreinigung
            // Gain is the 0 dB to -60 dB drop over GainReference: readings 1000 and -575 give
            // (1000 + 575) / 1575 = 1.0, which GetAttenuatorValue turns back into the same two
            // readings.
            gain = (offset - valueAtMinus60Db) / GainReference;
        }
    }
}
