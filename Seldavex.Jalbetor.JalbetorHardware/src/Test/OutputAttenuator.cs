/*
 * Holds the settings of one output channel and pushes them to the device as TestHardware commands.
 * Every setter stores its value and calls Update, which sends nothing until Running is true.
 * Signal and Frequency changes set signalChanged, so the next Update first sends
 * TestHardwareFrequency. Stopping sends an off state and a sine at the current frequency, then
 * marks the signal as changed for the next start.
 */
using System;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Test
{
    /// <summary>
    /// Implements an attenuator unit in a Jalbetor device
    /// </summary>
    internal class OutputAttenuator : IOutputAttenuator
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly int index;

        private DirectOutputTransducer output;
        private TestSignal signal;
        private Int32 frequency = 1000;
        /// <summary>
        /// With these defaults, FindAttenuatorLevel yields 100 when extended range is off (120
        /// minus 20, plus 25 modulo 5).
        /// </summary>
        private Double attenuatorLevel = 120.0;
        private Double calibrationLevel = 25.0;
        private Boolean extentedRange;
        private Boolean toneSwitch;
        private Boolean pulse;
        /// <summary>
        /// This starts as true, so the first Update after running begins also sends the signal and
        /// frequency.
        /// </summary>
        private Boolean signalChanged = true;
        private Boolean running;

        public OutputAttenuator(CommunicationHelper communicationHelper, int index)
        {
            this.communicationHelper = communicationHelper;
            this.index = index;
        }

        public DirectOutputTransducer Output
        {
            set
            {
                output = value;
                Update();
            }
            get { return output; }
        }

        public TestSignal Signal
        {
            set
            {
                signal = value;
                signalChanged = true;
                Update();
            }
            get { return signal; }
        }

        public int Frequency
        {
            set
            {
                frequency = value;
                signalChanged = true;
                Update();
            }
            get { return frequency; }
        }

        public Double AttenuatorLevel
        {
            set
            {
                attenuatorLevel = value;
                Update();
            }
            get { return attenuatorLevel; }
        }

        public Double CalibrationLevel
        {
            set
            {
                calibrationLevel = value;
                Update();
            }
            get { return calibrationLevel; }
        }

        public Boolean ExtentedRange
        {
            set
            {
                extentedRange = value;
                Update();
            }
            get { return extentedRange; }
        }

        public Boolean ToneSwitch
        {
            set
            {
                toneSwitch = value;
                Update();
            }
            get { return toneSwitch; }
        }

        public Boolean Pulse
        {
            set
            {
                pulse = value;
                Update();
            }
            get { return pulse; }
        }

        public Boolean Running
        {
            set
            {
                // Setting the same state again does nothing.
                if (running == value) return;
                running = value;
                if (running) Update();
                else Stop();
            }
        }

        public event SoundChangeDelegate SoundChange;
        #region Private functions
        private void Stop()
        {
            var parameters = new Parameters();
            // The fields follow the same order as Update: channel numbered from 1, tone and pulse
            // off, output off, 1200 in the level slot (120 in Update's tenths), and 0x10, the flag
            // Update writes when extended range is off.
            parameters.Write((short)(index + 1));
            parameters.Write((byte)0);
            parameters.Write((byte)0);
            parameters.Write(PhysicalOutput.Off);
            parameters.Write((short)1200);
            parameters.Write((byte)5);  // max calibration level
            parameters.Write((byte)0x10);
            communicationHelper.SendCommand(Command.TestHardware, parameters);

            parameters = new Parameters();
            parameters.Write((short)(index + 1));
            parameters.Write(Communication.HardwareStructures.HardwareSignal.SinusiodalGenerator);
            parameters.Write(Converter.GetFrequencyIndex(frequency));
            communicationHelper.SendCommand(Command.TestHardwareFrequency, parameters);
            // This forces the real signal to be resent on the next start, since a sine was sent
            // above.
            signalChanged = true;
        }

        internal void NotifySoundChanged(Boolean on)
        {
            // With no subscribers, the null-conditional call does nothing.
            SoundChange?.Invoke(on);
        }

        private void Update()
        {
            // Settings changed while stopped are kept and sent on the next start, when Running
            // calls Update.
            if (!running) return;

            Parameters parameters;
            // The signal is sent only when signal or frequency changed since the last send, or
            // after a stop.
            if (signalChanged)
            {
                parameters = new Parameters();
                parameters.Write((short)(index + 1));
                parameters.Write(Converter.ConvertSignal(signal));
                parameters.Write(Converter.GetFrequencyIndex(frequency));
                communicationHelper.SendCommand(Command.TestHardwareFrequency, parameters);
                signalChanged = false;
            }

            parameters = new Parameters();
            parameters.Write((short) (index + 1));
            parameters.Write<Byte>(toneSwitch);
            parameters.Write<Byte>(pulse);
            parameters.Write(GetHardwareOutput());
            // The level from FindAttenuatorLevel is multiplied by ten and written as a 16-bit
            // value, so 55.0 goes out as 550.
            parameters.Write<short>(10.0 * FindAttenuatorLevel());
            // Calibration level is sent in steps of 5, capped at 5: 17 gives 3, and 30 or above
            // gives 5. The cast truncates before the division.
            parameters.Write((byte)Math.Min((int)calibrationLevel / 5, 5));
            parameters.Write((byte)(extentedRange? 0x20 : 0x10));
            communicationHelper.SendCommand(Command.TestHardware, parameters);
        }

        private PhysicalOutput GetHardwareOutput()
        {
            // Any value not listed throws NotSupportedException, which reaches the caller of
            // whichever setter triggered Update.
            switch (Output)
            {
                case DirectOutputTransducer.Off:         return PhysicalOutput.Off;
                case DirectOutputTransducer.Left:        return PhysicalOutput.Left;
                case DirectOutputTransducer.Right:       return PhysicalOutput.Right;
                case DirectOutputTransducer.Bone:        return PhysicalOutput.Bone;
                case DirectOutputTransducer.FreeField:   return PhysicalOutput.InsertMasking;
                case DirectOutputTransducer.LeftInsert:  return PhysicalOutput.LeftInsert;
                case DirectOutputTransducer.RightInsert: return PhysicalOutput.RightInsert;
                case DirectOutputTransducer.FreeField1:  return PhysicalOutput.FF1;
                case DirectOutputTransducer.FreeField2:  return PhysicalOutput.FF2;
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Without extended range the level is lowered by 20, then clamped to 0–120. It is then
        /// raised by calibration: by the excess when above 25, otherwise by its remainder modulo 5.
        /// For example, level 70 without extended range and calibration 30 gives 50 + 5 = 55;
        /// calibration 17 gives 50 + 2 = 52.
        /// </summary>
        private Double FindAttenuatorLevel()
        {
            var level = attenuatorLevel;
            if (!extentedRange) level -= 20.0;

            if (level < 0)        level = 0;
            else if (level > 120) level = 120;
            return (calibrationLevel > 25) ? (level + calibrationLevel - 25) : (level + calibrationLevel % 5);
        }
        #endregion
    }
}
