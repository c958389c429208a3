// Stand-in for the audiometer part of the maker's ZALNERO.Common.GeneralHardware library (not in this repository):
// the enums, data types and interfaces of an audiometer's standards, transducer setup and transducer calibration.
// Only the members that the AD226 calibration pages and the Jalbetor library (011) call. Names that the callers use
// for one value (aliases) share that value.
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.Audiometer
{
    /// <summary>An audiometer output.</summary>
    public enum OutputTransducer
    {
        None = 0,
        PhoneLeft = 1,
        PhoneRight = 2,
        Bone = 3,
        MaskingLeft = 4,
        InsertLeft = 5,
        InsertRight = 6,
        FreeFieldInternal = 7,
        FreeFieldExternal = 8,
        Headset1 = 9,
        Headset2 = 10,
        FreeField = 11,
        SpecialNBCS = 12,
        FREE_FIELD_SPEAKER_0 = 13,
        FREE_FIELD_SPEAKER_90 = 14,
        FREE_FIELD_OTOSCAN_0 = 15,
        FREE_FIELD_OTOSCAN_90 = 16
    }

    /// <summary>The stimulus of an audiometer output.</summary>
    public enum SignalType
    {
        None = 0,
        Tone = 1, PureTone = 1,
        Warble = 2, WarbleTone = 2,
        Narrow = 3,
        Crescendo = 4,
        NarrowCrescendo = 5,
        Speech = 6,
        NarrowbandNoise = 3, NARROW_BAND_NOISE = 3,
        OctaveTone = 7,
        WhiteNoise = 8,
        DiscreteRandomNoise = 9,
        DiscreteRandomNoiseILTASS = 10,
        TenNoise = 11,
        WhiteNoiseInSpeech = 12, WHITE_NOISE_SPEECH = 12,
        SpeechStationary = 13,
        SpeechStationarySga = 14,
        SpeechSga = 15,
        SpeechSgaInverted = 16,
        SpeechInverted = 17,
        Inoise = 18,
        HfcsPure = 19,
        HfcsNbn = 20,
        HfcsOne = 21,
        HfcsSix = 22,
        HfcsMultiTone = 23,
        HfcsNbcsMultiTone = 24,
        WHITE_PAPER = 25
    }

    /// <summary>The filter (weighting) a signal is calibrated with. The calibration screens name the same values
    /// otherwise: LINEAR and Middle the linearized filter (a standard's rows of a linearized transducer), C the
    /// peaked (non-linear) one, ADF the unweighted linearized (equivalent free field) one.</summary>
    public enum FilterType
    {
        Off = 0,
        Octave1,
        Linearized,
        Peaked,
        UnweightedLinearized,
        A,
        Middle = Linearized,
        C = Peaked,
        ADF = UnweightedLinearized,
        LINEAR = Linearized
    }

    /// <summary>How a transducer is calibrated: Auto (= DbSpl) shows the calibration level in dB SPL,
    /// Manual (= SplByLevelId) in dB HL. The device keeps it as a byte.</summary>
    public enum LevelMode : byte
    {
        Auto = 0, DbSpl = 0,
        Manual = 1, SplByLevelId = 1
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer.Calibration
{
    /// <summary>The kind of transducer on an output (the names that the device's transducer codes pair with by name
    /// included). None and Undefined are one value: no transducer.</summary>
    public enum TransducerType
    {
        Undefined = 0,
        None = Undefined,
        Puretone = 2,
        Conventional,
        Extended,
        Jalbetor,
        TDH39,
        HDA280,
        B71,
        EAR3A,
        EAR5A,
        CIR22,
        Holmco8103,
        DD45,
        IP30,
        B81,
        DD65,
        DD450,
        HDA300,
        DD65v2,
        FreeFieldLine,
        FreeFieldArmstrongCalibrationPhone,
        FreeFieldAmericanHearingResearchInc40EB,
        FreeFieldSennheiserA64HDA200,
        FREE_FIELD_NEARFIELD,
        FREE_FIELD_SPEAKER,
        FREE_FIELD_OTOSCAN,
        NONE = None
    }

    /// <summary>Free field presentation; it matters only for free field transducers.</summary>
    public enum FreeFieldMode
    {
        Off = 0,
        Direct,
        Plug,
        MONORAL,
        BINAURAL
    }

    public enum PreferredCalibrationLevel
    {
        Db60Hl = 0,
        PeakDbSpl
    }

    public enum ExtendedRangeMode
    {
        Disabled = 0,
        Enabled
    }

    /// <summary>The standard's values for one signal, frequency and filter of a transducer.</summary>
    public class CalibrationInfo
    {
        public SignalType Signal { get; set; }
        public int Frequency { get; set; }
        public FilterType Filter { get; set; }

        /// <summary>dB SPL at 0 dB HL (the reference equivalent threshold).</summary>
        public double HlSplConversion { get; set; }
        public double MaxLevelHL { get; set; }
        public double MinLevelHL { get; set; }
        public double MaxLevelSPL => MaxLevelHL + HlSplConversion;
        public double MinLevelSPL => MinLevelHL + HlSplConversion;
    }

    /// <summary>A level of one signal and frequency. Two infos are equal when signal and frequency are, whatever the
    /// level (lists of them are searched by signal and frequency).</summary>
    public struct LevelInfo : IEquatable<LevelInfo>
    {
        public SignalType SignalType;
        public int Frequency;
        public double Level;

        public bool Equals(LevelInfo other) => SignalType == other.SignalType && Frequency == other.Frequency;
        public override bool Equals(object obj) => obj is LevelInfo other && Equals(other);
        public override int GetHashCode() => ((int)SignalType * 397) ^ Frequency;
    }

    /// <summary>The audiometry standards a device works to, and the standard's values per transducer.</summary>
    public interface IAudiometerStandard
    {
        IEnumerable<string> ToneStandards { get; }
        IEnumerable<string> SpeechStandards { get; }
        string CurrentToneStandard { get; set; }
        string CurrentSpeechStandard { get; set; }
        LevelMode CalibrationMethod { get; set; }
        PreferredCalibrationLevel PreferredCalibrationLevel { get; set; }
        ExtendedRangeMode GetExtendedRangeMode(TransducerType transducerType);
        IList<CalibrationInfo> GetCalibrationInfo(TransducerType transducerType, FreeFieldMode freeFieldMode, int freeFieldAngle);
        CalibrationInfo GetAudiometerStandardValue(SignalType signalType, TransducerType transducerType, int frequency,
            FilterType filterType, FreeFieldMode freeFieldMode, int freeFieldAngle);
        IEnumerable<LevelInfo> GetMaxLevels(SignalType signalType, TransducerType transducerType, IEnumerable<int> frequencies,
            FilterType filterType, LevelMode levelMode, FreeFieldMode freeFieldMode, int freeFieldAngle);
        double GetMinMaxCalibrationValue(CalibrationInfo calibrationInfo, TransducerType transducerType, LevelMode levelMode, bool returnMaxLevel);
        int GetSpeechReservedRange(TransducerType transducerType);
        double GetDefaultCalibrationLevel(SignalType signalType, TransducerType transducerType, int frequency,
            FilterType filterType, double hlToSpl);
    }

    /// <summary>The transducer fitted to one output.</summary>
    public interface ITransducerSetup
    {
        TransducerType TransducerType { get; set; }
        string Serial { get; set; }
        bool Linearized { get; }
    }

    /// <summary>The outputs of a device and the transducer types each may carry.</summary>
    public interface ICalibrationSetup
    {
        IEnumerable<OutputTransducer> SupportedOutputs { get; }
        IEnumerable<TransducerType> GetSupportedTransducerTypes(OutputTransducer outputTransducer);
        ITransducerSetup GetTransducerSetup(OutputTransducer outputTransducer);

        /// <summary>Sends the transducer setup to the device.</summary>
        void Apply();

        /// <summary>The free field loudspeakers' set-up; null on a device without one.</summary>
        IFreeFieldSetup FreeFieldSetup { get; }

        /// <summary>Puts the factory's calibration of the outputs back.</summary>
        void LoadPreCalibration(IEnumerable<OutputTransducer> outputs);
    }

    public interface ITransducerInformation
    {
        /// <summary>The display name of a transducer type, e.g. its maker and model.</summary>
        string GetFullName(TransducerType transducerType);
    }

    /// <summary>Calibration of one output, signal, frequency and filter: while running the device plays the signal at
    /// CalibrationLevel, and CalibrationValue (dB) sets how the device's level relates to it.</summary>
    public interface IAudiometerCalibration : IMeasurement
    {
        IAudiometerStandard Standard { get; }
        OutputTransducer Output { get; set; }
        SignalType Signal { get; set; }
        int Frequency { get; set; }
        FilterType Filter { get; set; }

        /// <summary>dB SPL when the calibration method is DbSpl, else dB HL; double.MinValue chooses the standard's default.</summary>
        double CalibrationLevel { get; set; }

        /// <summary>Makes the device follow Output, Signal, Frequency, Filter and CalibrationLevel.</summary>
        void UpdateConfiguration();
        double CalibrationValue { get; set; }
        double MinCalibrationValue { get; }
        double MaxCalibrationValue { get; }
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer
{
    /// <summary>Where the monitor (the operator's listening) goes.</summary>
    public enum MonitorOutput
    {
        Left,
        Right
    }

    public enum MonitorRouting
    {
        Default
    }

    public interface IMonitorOutput
    {
        IEnumerable<MonitorOutput> SupportedOutputs { get; }
        MonitorOutput Output { get; set; }
    }

    /// <summary>The patient's response button: a press gives ManualResponse then ResponseButtonDown, a release
    /// PatientResponseEnd then ResponseButtonUp.</summary>
    public enum PatientResponse
    {
        ManualResponse,
        PatientResponseEnd,
        ResponseButtonDown,
        ResponseButtonUp,
        LeftPatientResponseActive,
        LeftPatientResponseInactive,
        RightPatientResponseActive,
        RightPatientResponseInactive
    }

    public interface IPatientResponse
    {
        event Action<PatientResponse> PatientResponseChanged;
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer.Calibration
{
    /// <summary>The set-up of the free field loudspeakers (kept on the device as a byte).</summary>
    public enum FreeFieldConfiguration : byte
    {
        Angle0 = 0,
        Angle45 = 1,
        Angle90 = 2,
        SeperateAmplifierPlug,
        SameAmplifierPlug,
        SameAmplifierPlugEqualized
    }

    /// <summary>The free field loudspeakers' set-up.</summary>
    public interface IFreeFieldSetup
    {
        FreeFieldConfiguration FreeFieldConfiguration { get; set; }
        TransducerType TransducerType { get; }
        int GetFreeFieldAngle(OutputTransducer output);
    }

    /// <summary>A user's own maximum levels of the free field outputs.</summary>
    public interface ICustomMaximum : IMeasurement
    {
        /// <summary>Whether the custom maximum levels apply.</summary>
        bool Active { get; set; }
        OutputTransducer Output { get; set; }
        SignalType Signal { get; set; }
        int Frequency { get; set; }

        /// <summary>The level played, dB below the output's full scale (0 .. -120).</summary>
        double Level { get; set; }

        /// <summary>The custom maximum (dB HL) of Signal and Frequency.</summary>
        int Maximum { get; set; }

        /// <summary>Puts the maximum levels into the standard and sends the transducer setup.</summary>
        void Apply();
    }

    public enum Ear
    {
        Left,
        Right
    }

    public interface IDailyBiologicalReference : IMeasurement
    {
        /// <summary>A level measured (dB) at an ear and frequency.</summary>
        event Action<Ear, int, double> NewMeasurement;
    }

    /// <summary>Writes the ids of the cables plugged in to the device.</summary>
    public interface IUniqueIdProgrammer
    {
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer.RemoteControl
{
    /// <summary>The state of a device's automatic test (its codes).</summary>
    public enum State : byte
    {
        Idle = 0,
        Request,
        Running,
        Paused,
        WaitPressTone,
        WaitPressToneForPreTest,
        DataCollected,
        ProcessFinished,
        LanguageChanged,
        Cancelled
    }

    /// <summary>The error of a device's automatic test (its codes; 0 none).</summary>
    public enum Error : byte
    {
        NoError = 0
    }

    /// <summary>The device's automatic test of a subject: its state, and the tone it presents.</summary>
    public interface ISimpleAutoTest : IMeasurement
    {
        ulong ExaminerId { get; set; }
        ulong SubjectId { get; set; }
        void Pause();
        void Resume();
        bool IsPaused { get; }
        State State { get; }
        Error LastError { get; }
        int Frequency { get; }
        int Level { get; }
        DataExchange.Side Side { get; }
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer.DataExchange
{
    public enum Side
    {
        Right,
        Left
    }
}
