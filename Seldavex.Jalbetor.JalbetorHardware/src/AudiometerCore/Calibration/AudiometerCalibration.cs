/*
 * Runs a transducer calibration session on an audiometer. It derives levels from the stored
 * transducer info and the audiometer standard for the selected output, signal, frequency and
 * filter, then sends them to the device. Start turns off monitoring, applies the calibration
 * setup, marks the session running and pushes the configuration. UpdateConfiguration and the
 * CalibrationLevel getter both call CalculateValues, which refreshes the cached HL level,
 * HL-to-SPL offset, maximum and calibration value. Setting CalibrationValue sends a level command
 * and writes the resulting theoretical maximum back through the calibration manager, and Stop
 * sends the exit command.
 */
using System;
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    class AudiometerCalibration : IAudiometerCalibration
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly CalibrationSetup calibrationSetup;
        private readonly CalibrationManager calibrationManager;
        /// <summary>
        /// Offset in dB that the setter keeps within 0 to 34.5; CalculateValues derives it as the
        /// stored theoretical maximum minus (hlToSpl + maxLevelHl), raising negatives to 0.
        /// </summary>
        private double calibrationValue;
        private double calibrationLevelHl;
        private double hlToSpl;
        private double maxLevelHl;
        private readonly SimpleDictionary<OutputTransducer, PhysicalOutput> outputConverter;
        private readonly HardwareFeatures hardwareFeatures;
        /// <summary>
        /// Refreshed by CalculateValues from the standard's calibration method; it decides whether
        /// CalibrationLevel is read and written in SPL or in HL.
        /// </summary>
        private bool splCalibration = true;

        public AudiometerCalibration(CommunicationHelper communicationHelper, IAudiometerStandard mainStandard, CalibrationSetup calibrationSetup, CalibrationManager calibrationManager, HardwareFeatures hardwareFeatures)
        {
            Standard = mainStandard;
            this.communicationHelper = communicationHelper;
            this.calibrationSetup = calibrationSetup;
            this.calibrationManager = calibrationManager;
            this.hardwareFeatures = hardwareFeatures;
            // Maps each transducer to the device output code; unmapped transducers fall back to
            // Off.
            outputConverter = new SimpleDictionary<OutputTransducer, PhysicalOutput>
            {
                DefaultValueCreator = () => PhysicalOutput.Off,
                [OutputTransducer.PhoneLeft] = PhysicalOutput.Left,
                [OutputTransducer.PhoneRight] = PhysicalOutput.Right,
                [OutputTransducer.MaskingLeft] = PhysicalOutput.InsertMasking,
                [OutputTransducer.Bone] = PhysicalOutput.Bone,
                [OutputTransducer.InsertLeft] = PhysicalOutput.LeftInsert,
                [OutputTransducer.InsertRight] = PhysicalOutput.RightInsert
            };
            outputConverter[OutputTransducer.FreeFieldInternal] = PhysicalOutput.FF1;
            outputConverter[OutputTransducer.FreeFieldExternal] = PhysicalOutput.FF2;
        }

        #region IAudiometerCalibration

        public IAudiometerStandard Standard { get; }

        public OutputTransducer Output { get; set; }

        public SignalType Signal { get; set; }

        public int Frequency { get; set; }

        public FilterType Filter { get; set; }

        /// <summary>
        /// double.MinValue is a sentinel for "no level set", which makes CalculateValues fall back
        /// to the standard's default level.
        /// </summary>
        private double calibrationLevel = double.MinValue;

        public double CalibrationLevel
        {
            get
            {
                // Given as it is set: in SPL under SPL calibration, else in HL, limited to the
                // maximum; double.MinValue sets the standard's default level.
                CalculateValues();
                return splCalibration ? calibrationLevelHl + hlToSpl : calibrationLevelHl;
            }
            // Only stores the raw value; conversion to HL and limiting to the maximum happen on
            // the next CalculateValues, run by the getter or UpdateConfiguration.
            set => calibrationLevel = value;
        }

        /// <summary>
        /// Looks up the standard's value for the current settings with free field off and a 0
        /// argument.
        /// </summary>
        public CalibrationInfo CalibrationInfo => Standard.GetAudiometerStandardValue(Signal, TransducerType, Frequency,
            Filter, FreeFieldMode.Off, 0);

        public void UpdateConfiguration()
        {
            CalculateValues();
            // Values are recalculated even when idle so the cached fields stay current; the device
            // command is only sent after Start.
            if (Running == false) return;
            var parameters = new Parameters();
            parameters.Write<short>(CalibrationSetup.TransducerTypeConverter.Convert(TransducerType));
            parameters.Write<short>(outputConverter[Output]);
            parameters.Write<short>(Converter.ConvertSignalFilter(Signal, Filter));
            parameters.Write<ushort>(Converter.GetFrequencyIndex(Frequency));
            // The level is sent as headroom below the maximum: maxLevelHl 100 and
            // calibrationLevelHl 70 send 30 × LevelScale.
            parameters.Write<short>((maxLevelHl - calibrationLevelHl) * Constants.LevelScale);
            parameters.Write<ushort>(calibrationValue * Constants.LevelScale);
            communicationHelper.SendCommand(Command.SetTransducerCalibration, parameters);
        }

        public double CalibrationValue
        {
            get => calibrationValue;
            set
            {
                if (value < MinCalibrationValue) throw new ArgumentOutOfRangeException("value must be greater than " + MinCalibrationValue);
                if (value > MaxCalibrationValue) throw new ArgumentOutOfRangeException("value must be less than " + MaxCalibrationValue);
                calibrationValue = value;
                // Uses the hlToSpl and maxLevelHl cached by the last CalculateValues, so they
                // reflect the settings at that recalculation; hlToSpl 7.5, maxLevelHl 120 and
                // value 3 give 130.5.
                double theoreticalMaxLevel = GetTheoreticalMax();
                var parameters = new Parameters();
                parameters.Write<short>(calibrationValue * Constants.LevelScale);
                parameters.Write<short>(theoreticalMaxLevel * Constants.LevelScale);
                communicationHelper.SendCommand(Command.SetTransducerCalibrationLevel, parameters);
                // Storing the theoretical maximum per plug lets CalculateValues recover the same
                // value later: 130.5 − (7.5 + 120) = 3.
                var plug = hardwareFeatures.GetHardwareTransducer(Output);
                var info = calibrationManager.GetTransducerInfo(plug);
                info.TheoreticalMaxLevels.SetLevel(Output, Signal, Frequency, Filter, theoreticalMaxLevel);
                calibrationManager.SetTransducerInfo(plug, info);
            }
        }

        public double MinCalibrationValue => 0;

        public double MaxCalibrationValue => 34.5;

        public IEnumerable<OutputTransducer> SupportedOutputs => calibrationSetup.SupportedOutputs;

        #endregion IAudiometerCalibration

        #region IMeasurement

        public int MeasurementId => (int)MeasurementIdentifiers.Calibration;

        public Type GetInterfaceType => typeof(IAudiometerCalibration);

        public bool GetFeatureSupported(string name) => false;

        public bool Running { get; private set; } = false;

        public void Start()
        {
            // Monitoring is off and the setup applied before Running is set, so the
            // UpdateConfiguration call that follows actually sends the configuration.
            communicationHelper.TurnOffMonitor(hardwareFeatures);
            calibrationSetup.Apply();
            Running = true;
            UpdateConfiguration();
        }
        public void Stop()
        {
            // Repeated calls send the exit command only once.
            if (Running == false) return;
            communicationHelper.SendCommand(Command.ExitTransducerCalibration, default(Parameters));
            Running = false;
        }
        public event EndMeasurementDelegate EndMeasurement;

        #endregion IMeasurement

        private double GetTheoreticalMax()
        {
            return hlToSpl + maxLevelHl + calibrationValue;
        }

        private void CalculateValues()
        {
            var transducerPlug = hardwareFeatures.GetHardwareTransducer(Output);
            var transducerInfo = calibrationManager.GetTransducerInfo(transducerPlug);
            splCalibration = Standard.CalibrationMethod == LevelMode.DbSpl;
            hlToSpl = transducerInfo.HlToSplLevels.GetLevel(Signal, Frequency, Filter);
            maxLevelHl = transducerInfo.MaxLevels.GetLevel(Signal, Frequency, Filter);
            if (calibrationLevel == double.MinValue)
            {
                // The standard's default is in SPL and is converted to HL by subtracting hlToSpl;
                // in HL mode it is floored to a 5 dB step, so 67.3 becomes 65.
                calibrationLevelHl = Standard.GetDefaultCalibrationLevel(Signal, TransducerType, Frequency, Filter, hlToSpl) - hlToSpl;
                if (!splCalibration) calibrationLevelHl = Math.Floor(calibrationLevelHl / 5) * 5;
            }
            else
            {
                calibrationLevelHl = splCalibration ? calibrationLevel - hlToSpl : calibrationLevel;
            }

            double maxLevel = transducerInfo.MaxLevels.GetLevel(Signal, Frequency, Filter);
            // A level above the maximum is replaced by the maximum floored to a 5 dB step: a
            // maximum of 112 gives 110.
            if (calibrationLevelHl > maxLevel) calibrationLevelHl = Math.Floor(maxLevel / 5) * 5;
            if (calibrationLevelHl > maxLevel)
            {
                calibrationLevelHl = maxLevel;
            }

            calibrationValue = transducerInfo.TheoreticalMaxLevels.GetLevel(Output, Signal, Frequency, Filter) - (hlToSpl + maxLevelHl);
            // A negative offset means the stored theoretical maximum is below hlToSpl +
            // maxLevelHl; the value becomes 0 and the fetched info's theoretical maximum is reset
            // to that sum.
            if (calibrationValue < 0)
            {
                calibrationValue = 0;
                transducerInfo.TheoreticalMaxLevels.SetLevel(Output, Signal, Frequency, Filter, GetTheoreticalMax());
            }
        }

        /// <summary>
        /// Taken from the setup for the current Output; it feeds the standard lookups and the
        /// transducer code sent in UpdateConfiguration.
        /// </summary>
        private TransducerType TransducerType =>
            calibrationSetup.GetTransducerSetup(Output).TransducerType;
    }
}
