/*
 * Edits custom maximum levels for the free-field outputs and plays a test tone on the device while
 * they are edited. Setting Output loads the maximum list for that output's transducer type from
 * the custom standard. Signal and Frequency fill currentLevelInfo, which is the key that Maximum
 * looks up and stores in that list. Every change of output, signal or frequency resends both
 * frequency and level through Update, while a Level change resends only the level. Apply writes
 * the list back and applies the calibration setup. Start must win the measurement logic's start
 * request, and Stop mutes the output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    class CustomMaximum : ICustomMaximum
    {
        #region Constants
        /// <summary>
        /// Upper bound for a stored maximum. It is also the size of the deepest allowed Level
        /// (-120) and of the attenuation sent when muting.
        /// </summary>
        const double RangeMax = 120;
        #endregion

        #region Variables
        readonly CommunicationHelper communicationHelper;
        readonly IMeasurementLogic measurementLogic;
        readonly ICalibrationSetup calibrationSetup;
        readonly ICustomStandard customStandard;
        readonly HardwareFeatures hardwareFeatures;
        /// <summary>
        /// Maximum entries for the current transducer type. The Maximum setter changes them, and
        /// only Apply writes them out.
        /// </summary>
        readonly List<LevelInfo> maxLevels = new List<LevelInfo>();
        /// <summary>
        /// Attenuation in dB, kept between -120 and 0. Update sends its negation in tenths, so -60
        /// goes out as 600.
        /// </summary>
        double level = -60;
        TransducerType transducerType;
        LevelInfo currentLevelInfo;
        OutputTransducer output;
        SignalType signal;
        int frequency;
        readonly CalibrationValues calibrationValues;
        #endregion

        #region Constructor
        public CustomMaximum(CommunicationHelper communicationHelper, IMeasurementLogic measurementLogic, IAudiometerStandard standard, ICalibrationSetup calibrationSetup, ICustomStandard customStandard, Seldavex.Jalbetor.JalbetorHardware.Calibration.CalibrationManager calibrationManager, HardwareFeatures hardwareFeatures)
        {
            Standard = standard;
            this.communicationHelper = communicationHelper;
            this.measurementLogic = measurementLogic;
            this.calibrationSetup = calibrationSetup;
            this.customStandard = customStandard;
            this.hardwareFeatures = hardwareFeatures;
            // Theoretical free-field levels, read once here and compared against in ValidateValue.
            calibrationValues = calibrationManager.GetTransducerInfo(TransducerPlugs.FreeField).TheoreticalMaxLevels;
            // Each of these three assignments runs its setter, so constructing the object already
            // sends commands to the device.
            Output = OutputTransducer.None;
            Signal = SignalType.WarbleTone;
            Frequency = 125;
        }
        #endregion

        #region Properties
        public bool Active
        {
            get { return customStandard.Active;}
            set { customStandard.Active = value;}
        }
        #endregion

        #region ICustomMaximum Members
        public IAudiometerStandard Standard { get; private set; }

        public OutputTransducer Output
        {
            get
            {
                return output;
            }
            set
            {
                // Only the two free-field speakers or None can be chosen; any other output throws
                // before any state changes.
                if ((value != OutputTransducer.None) && (value != OutputTransducer.FreeFieldInternal) && (value != OutputTransducer.FreeFieldExternal))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                output = value;
                // The list is reloaded only when the transducer type changes. Switching between
                // outputs of the same type keeps unapplied edits, while a type change discards
                // them.
                TransducerType newTransducerType = calibrationSetup.GetTransducerSetup(output).TransducerType;
                if (transducerType != newTransducerType)
                {
                    transducerType = newTransducerType;
                    maxLevels.Clear();
                    maxLevels.AddRange(customStandard.GetMaxLevels(transducerType));
                }
                Update(true);
            }
        }

        public SignalType Signal
        {
            get
            {
                return signal;
            }
            set
            {
                signal = value;
                // currentLevelInfo is the lookup key for Maximum, so it has to follow Signal.
                currentLevelInfo.SignalType = signal;
                Update(true);
            }
        }

        public int Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
                // Keeps the Maximum key in step with the frequency, for example 125 right after
                // construction.
                currentLevelInfo.Frequency = frequency;
                Update(true);
            }
        }

        public double Level
        {
            get
            {
                return level;
            }
            set
            {
                // Only values from 0 down to -120 are accepted. A rejected value leaves both the
                // stored level and the device unchanged.
                if (value > 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                if (value < (-1.0 * RangeMax))
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                level = value;
                // Passing false skips the frequency command and resends only the output and level.
                Update(false);
            }
        }

        public int Maximum
        {
            get
            {
                // The lookup uses List.IndexOf, so LevelInfo's equality decides which entry
                // matches, and no match gives Int32.MinValue. Convert.ToInt32 rounds half to even,
                // so 84.5 reads back as 84.
                int index = maxLevels.IndexOf(currentLevelInfo);
                if (index >= 0)
                {
                    return Convert.ToInt32(maxLevels[index].Level);
                }
                return Int32.MinValue;
            }
            set
            {
                // The value is clamped and stored before the range check, so setting 130 stores
                // 120 in the list and then throws.
                currentLevelInfo.Level = Math.Min(value, RangeMax);
                int index = maxLevels.IndexOf(currentLevelInfo);
                if (index < 0)
                {
                    maxLevels.Add(currentLevelInfo);
                }
                else
                {
                    maxLevels[index] = currentLevelInfo;
                }
                if (value > RangeMax)
                {
                    throw new ArgumentOutOfRangeException("value", "Custom maximum too high.");
                }
            }
        }

        public void Apply()
        {
            customStandard.SetMaximumLevels(transducerType, maxLevels);
            calibrationSetup.Apply();
        }

        public bool ValidateValue(OutputTransducer outputTransducer)
        {
            // The A-weighted theoretical level plus 20 dB must reach the custom maximum: 95 + 20 =
            // 115 passes for a maximum of 110. An Int32.MinValue result from a missing entry
            // passes as well.
            double value = calibrationValues.GetLevel(outputTransducer, Signal, Frequency, FilterType.A);
            return (value + 20 >= Maximum);
        }
        #endregion

        #region IMeasurement Members
        /// <summary>
        /// Starts with an empty handler so it can be invoked without a null check. This class does
        /// not raise it.
        /// </summary>
        public event EndMeasurementDelegate EndMeasurement = (measurementId) => { };

        public int MeasurementId
        {
            get { return 0x40010003; }
        }

        public Type GetInterfaceType
        {
            get { return typeof(ICustomMaximum); }
        }

        public bool GetFeatureSupported(string name)
        {
            return false;
        }

        public bool Running { get; private set; }

        public void Start()
        {
            // If another measurement holds the logic, the exception names that measurement and
            // Running stays false.
            if (!measurementLogic.RequestStart(this))
            {
                throw new MeasurementRunningException(measurementLogic.ActiveMeasurement, this);
            }
            communicationHelper.TurnOffMonitor(hardwareFeatures);
            Running = true;
        }

        public void Stop()
        {
            // Stop before Start sends nothing. Start does not check Running, so a second Start
            // asks the logic again.
            if (!Running)
            {
                return;
            }
            Mute();
            Running = false;
        }
        #endregion

        #region Private Members
        void Update(bool signalChanged)
        {
            if (signalChanged)
            {
                // The converted signal and the frequency index are sent only when the signal
                // settings changed.
                communicationHelper.SendCommand(Command.TestHardwareFrequency, (short)1, Communication.Converter.ConvertSignal(Signal), Communication.Converter.GetFrequencyIndex(Frequency));
            }
            // The output follows the mapped speaker. The level is -level times LevelScale,
            // truncated to short.
            communicationHelper.SendCommand(Command.TestHardware, (short)1, (byte)1, (byte)0, GetHardwareOutput(), (short)(-level * Constants.LevelScale), (byte)0, (byte)32);
        }

        void Mute()
        {
            // Muting switches the output off and sends the full 120 dB of attenuation, which is
            // 1200 after scaling.
            communicationHelper.SendCommand(Command.TestHardware, (short)1, (byte)1, (byte)0, PhysicalOutput.Off, (short)(RangeMax * Constants.LevelScale), (byte)0, (byte)16);
        }

        PhysicalOutput GetHardwareOutput()
        {
            switch (Output)
            {
                case OutputTransducer.None:
                    return PhysicalOutput.Off;
                case OutputTransducer.FreeFieldInternal:
                    return PhysicalOutput.FF1;
                case OutputTransducer.FreeFieldExternal:
                    return PhysicalOutput.FF2;
                default:
                    throw new NotSupportedException(String.Format("Output {0} not supported", Output));
            }
        }
        #endregion
    }
}
