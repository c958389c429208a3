/*
 * Keeps the audiometer's tone standard, speech standard and calibration method in step with the
 * device, and passes every calibration lookup to the wrapped mainStandard. When the communication
 * helper reports a connection, LoadSettings reads all three values with GetStandard and forwards
 * the two standards to mainStandard. Changing any of the three properties writes all three back
 * with SetStandard and then calls notifyChange. A setter given the value already in effect returns
 * early, so no command is sent.
 */
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommonTools.ConvertTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore
{
    internal class JalbetorAudiometerStandard : IAudiometerStandard
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly IAudiometerStandard mainStandard;
        private readonly System.Action notifyChange;
        private readonly HardwareFeatures hardwareFeatures;

        public JalbetorAudiometerStandard(CommunicationHelper communicationHelper, IAudiometerStandard mainStandard, System.Action notifyChange, HardwareFeatures hardwareFeatures)
        {
            this.communicationHelper = communicationHelper;
            this.mainStandard = mainStandard;
            this.notifyChange = notifyChange;
            this.hardwareFeatures = hardwareFeatures;
            // Subscribing here makes LoadSettings run on every ConnectionEstablished raised after
            // construction; until the first one, the fields keep their ANSI defaults and the
            // default LevelMode.
            communicationHelper.ConnectionEstablished += LoadSettings;
        }

        public IEnumerable<string> ToneStandards
        {
            get
            {
                yield return "ANSI";
                yield return "IEC";
            }
        }

        private Standard toneStandard = Standard.ANSI;
        public string CurrentToneStandard
        {
            get => this.toneStandard.ToString();
            set
            {
                // The comparison is made on the parsed enum, so assigning the name of the current
                // standard returns before anything is forwarded or sent.
                var newStandard = EnumHelper.Parse<Standard>(value);
                if (newStandard == this.toneStandard)
                    return;
                this.toneStandard = newStandard;
                // mainStandard is updated before SaveSettings so that its lookups already follow
                // the new tone standard when notifyChange fires.
                this.mainStandard.CurrentToneStandard = value;
                this.SaveSettings();
            }
        }

        public IEnumerable<string> SpeechStandards
        {
            get
            {
                // Without speech support the list is empty, which matches the setter below
                // ignoring every assignment.
                if (!this.hardwareFeatures.SupportsSpeech)
                    yield break;
                yield return "ANSI";
                yield return "IEC";
                yield return "Sweden";
                yield return "Norway";
                if (this.hardwareFeatures.HasJapanSpeechStandard)
                    yield return "Japan";
            }
        }

        private Standard speechStandard = Standard.ANSI;
        public string CurrentSpeechStandard
        {
            get => this.speechStandard.ToString();
            set
            {
                // This check comes before parsing, so on hardware without speech any string is
                // dropped silently and nothing is sent.
                if (!this.hardwareFeatures.SupportsSpeech)
                    return;
                var newStandard = EnumHelper.Parse<Standard>(value);
                if (newStandard == this.speechStandard)
                    return;
                this.speechStandard = newStandard;
                this.mainStandard.CurrentSpeechStandard = value;
                this.SaveSettings();
            }
        }

        /// <summary>
        /// Unlike the two standards, this value is not forwarded to mainStandard; it is only stored
        /// here and sent in the SetStandard payload.
        /// </summary>
        private LevelMode calibrationMethod;
        public LevelMode CalibrationMethod
        {
            get => this.calibrationMethod;
            set
            {
                if (this.calibrationMethod == value)
                    return;
                this.calibrationMethod = value;
                this.SaveSettings();
            }
        }

        /// <summary>
        /// This value is neither read in LoadSettings nor written in SaveSettings, so it lives only
        /// in this object.
        /// </summary>
        public PreferredCalibrationLevel PreferredCalibrationLevel { get; set; }

        /// <summary>
        /// This member and the ones below pass straight through to mainStandard; they follow the
        /// selected standards only through the values forwarded in the setters and in LoadSettings.
        /// </summary>
        public ExtendedRangeMode GetExtendedRangeMode(TransducerType transducer) =>
            this.mainStandard.GetExtendedRangeMode(transducer);

        public IList<CalibrationInfo> GetCalibrationInfo(TransducerType transducerType, FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            this.mainStandard.GetCalibrationInfo(transducerType, freeFieldMode, freeFieldAngle);

        public CalibrationInfo GetAudiometerStandardValue(
            SignalType signalType, TransducerType transducerType, int frequency, FilterType filterType,
            FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            this.mainStandard.GetAudiometerStandardValue(signalType, transducerType, frequency, filterType, freeFieldMode, freeFieldAngle);

        public IEnumerable<LevelInfo> GetMaxLevels(
            SignalType signalType, TransducerType transducerType, IEnumerable<int> frequencies,
            FilterType standardFilter, LevelMode levelMode, FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            this.mainStandard.GetMaxLevels(signalType, transducerType, frequencies, standardFilter,
                levelMode, freeFieldMode, freeFieldAngle);

        public double GetMinMaxCalibrationValue(CalibrationInfo calibrationInfo, TransducerType transducerType,
            LevelMode levelMode, bool returnMaxLevel) =>
            this.mainStandard.GetMinMaxCalibrationValue(calibrationInfo, transducerType, levelMode, returnMaxLevel);

        public int GetSpeechReservedRange(TransducerType transducerType) 
            => this.mainStandard.GetSpeechReservedRange(transducerType);

        public double GetDefaultCalibrationLevel(
            SignalType signalType, TransducerType transducerType, int frequency, FilterType standardFilter, double hlToSpl) =>
            this.mainStandard.GetDefaultCalibrationLevel(signalType, transducerType, frequency, standardFilter, hlToSpl);

        private void LoadSettings()
        {
            // The reply is read in a fixed order (tone standard, speech standard, then the
            // calibration method as one byte), and this must match the write order in
            // SaveSettings.
            var parameters = this.communicationHelper.SendCommand(Command.GetStandard);
            // The fields are assigned directly rather than through the setters, so loading does
            // not send SetStandard back to the device or call notifyChange.
            this.toneStandard = parameters.Read<Standard>();
            this.speechStandard = parameters.Read<Standard>();
            this.calibrationMethod = (LevelMode)parameters.Read<byte>();
            this.mainStandard.CurrentToneStandard = this.toneStandard.ToString();
            this.mainStandard.CurrentSpeechStandard = this.speechStandard.ToString();
        }

        private void SaveSettings()
        {
            ZALNERO.Common.StandardCommunication.Parameters parameters = new ZALNERO.Common.StandardCommunication.Parameters();
            // Each value is sent as a single byte, in the same order that LoadSettings reads them.
            parameters.Write((byte)this.toneStandard);
            parameters.Write((byte)this.speechStandard);
            parameters.Write((byte)this.calibrationMethod);
            this.communicationHelper.SendCommand(Command.SetStandard, parameters);
            // This runs only after SendCommand returns, so listeners see the change after the
            // device has been sent the new settings.
            this.notifyChange();
        }
    }
}
