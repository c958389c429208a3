// Part of the ZALNERO.Mars.Hardware stand-in: the AD226's audiometer side. The device keeps the tone and speech
// standard, the calibration method, the transducer (type and serial) of each phone output and a calibration value per
// output, transducer type, signal, frequency and filter. They are calibration values of the phone headset
// (set AudHeadset1), so Save, Reload, Import and Export carry them with the rest. While the transducer calibration
// runs, the device plays the chosen signal (Sound).
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Mars.Hardware
{
    /// <summary>What an output plays: Level is dB below the output's full scale.</summary>
    public class AudiometerSound
    {
        public OutputTransducer Output;
        public SignalType Signal;
        public int Frequency;
        public double Level;
    }

    public partial class MarsHardware
    {
        internal const ImportExportOption AudSet = ImportExportOption.AudHeadset1;

        /// <summary>The sound the outputs play now; null when silent.</summary>
        public AudiometerSound Sound { get; internal set; }

        partial void AddAudiometerParts()
        {
            var standard = new MarsAudiometerStandard(this);
            var setup = new MarsCalibrationSetup(this);
            Register<IAudiometerStandard>(standard);
            Register<ICalibrationSetup>(setup);
            Register<ITransducerInformation>(setup);
            RegisterMeasurement<IAudiometerCalibration>(() => new MarsAudiometerCalibration(this, standard, setup));
            // Starting contents: the first standards of the table, calibration in dB SPL, TDH39 earphones.
            standard.CurrentToneStandard = standard.ToneStandards.First();
            standard.CurrentSpeechStandard = standard.SpeechStandards.First();
            standard.CalibrationMethod = LevelMode.DbSpl;
            foreach (var output in setup.SupportedOutputs)
                setup.GetTransducerSetup(output).TransducerType = TransducerType.TDH39;
            // What Import takes: the keys below, each with a value of its kind.
            var types = setup.GetSupportedTransducerTypes(OutputTransducer.PhoneLeft);
            Importable<string>(AudSet, @"Aud\.ToneStandard", standard.ToneStandards.Contains);
            Importable<string>(AudSet, @"Aud\.SpeechStandard", standard.SpeechStandards.Contains);
            Importable<LevelMode>(AudSet, @"Aud\.CalibrationMethod");
            Importable<TransducerType>(AudSet, @"Aud\.(Left|Right)\.TransducerType", types.Contains);
            Importable<string>(AudSet, @"Aud\.(Left|Right)\.Serial");
            Importable<double>(AudSet, @"Aud\.(Left|Right)\.(" + string.Join("|", types) + @")\.\d+\.\d+Hz\.\d+");
        }

        internal static string Side(OutputTransducer output) => output == OutputTransducer.PhoneLeft ? "Left" : "Right";
    }

    /// <summary>The standards the device works to: the choice is kept on the device, the values come from the
    /// standards table.</summary>
    class MarsAudiometerStandard : IAudiometerStandard
    {
        readonly MarsHardware device;
        readonly AudiometerStandard table = new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), new CalibrationConditions(null))
        {
            SupportedSignals = new[] { SignalType.Tone, SignalType.Warble, SignalType.Narrow, SignalType.Speech }
        };

        public MarsAudiometerStandard(MarsHardware device)
        {
            this.device = device;
        }

        public IEnumerable<string> ToneStandards => table.ToneStandards;
        public IEnumerable<string> SpeechStandards => table.SpeechStandards;

        public string CurrentToneStandard
        {
            get => device.GetValue(MarsHardware.AudSet, "Aud.ToneStandard", ToneStandards.First());
            set => device.SetValue(MarsHardware.AudSet, "Aud.ToneStandard", Known(ToneStandards, value));
        }

        public string CurrentSpeechStandard
        {
            get => device.GetValue(MarsHardware.AudSet, "Aud.SpeechStandard", SpeechStandards.First());
            set => device.SetValue(MarsHardware.AudSet, "Aud.SpeechStandard", Known(SpeechStandards, value));
        }

        public LevelMode CalibrationMethod
        {
            get => device.GetValue(MarsHardware.AudSet, "Aud.CalibrationMethod", LevelMode.DbSpl);
            set => device.SetValue(MarsHardware.AudSet, "Aud.CalibrationMethod", (byte)value);
        }

        /// <summary>Held by the program only (the AD226 does not offer the choice).</summary>
        public PreferredCalibrationLevel PreferredCalibrationLevel
        {
            get => table.PreferredCalibrationLevel;
            set => table.PreferredCalibrationLevel = value;
        }

        public ExtendedRangeMode GetExtendedRangeMode(TransducerType transducerType) => Table.GetExtendedRangeMode(transducerType);

        public IList<CalibrationInfo> GetCalibrationInfo(TransducerType transducerType, FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            Table.GetCalibrationInfo(transducerType, freeFieldMode, freeFieldAngle);

        public CalibrationInfo GetAudiometerStandardValue(SignalType signalType, TransducerType transducerType, int frequency,
            FilterType filterType, FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            Table.GetAudiometerStandardValue(signalType, transducerType, frequency, filterType, freeFieldMode, freeFieldAngle);

        public IEnumerable<LevelInfo> GetMaxLevels(SignalType signalType, TransducerType transducerType, IEnumerable<int> frequencies,
            FilterType filterType, LevelMode levelMode, FreeFieldMode freeFieldMode, int freeFieldAngle) =>
            Table.GetMaxLevels(signalType, transducerType, frequencies, filterType, levelMode, freeFieldMode, freeFieldAngle);

        public double GetMinMaxCalibrationValue(CalibrationInfo calibrationInfo, TransducerType transducerType, LevelMode levelMode, bool returnMaxLevel) =>
            Table.GetMinMaxCalibrationValue(calibrationInfo, transducerType, levelMode, returnMaxLevel);

        public int GetSpeechReservedRange(TransducerType transducerType) => Table.GetSpeechReservedRange(transducerType);

        public double GetDefaultCalibrationLevel(SignalType signalType, TransducerType transducerType, int frequency, FilterType filterType, double hlToSpl) =>
            Table.GetDefaultCalibrationLevel(signalType, transducerType, frequency, filterType, hlToSpl);

        /// <summary>The table, answering for the standards the device holds now.</summary>
        AudiometerStandard Table
        {
            get
            {
                table.CurrentToneStandard = CurrentToneStandard;
                table.CurrentSpeechStandard = CurrentSpeechStandard;
                return table;
            }
        }

        static string Known(IEnumerable<string> standards, string name) =>
            standards.Contains(name) ? name : throw new ArgumentException("Unknown standard: " + name);
    }

    /// <summary>The AD226's two phone outputs and the earphone types they take.</summary>
    class MarsCalibrationSetup : ICalibrationSetup, ITransducerInformation
    {
        static readonly TransducerType[] PhoneTypes = { TransducerType.None, TransducerType.TDH39, TransducerType.DD45 };
        readonly MarsHardware device;

        public MarsCalibrationSetup(MarsHardware device)
        {
            this.device = device;
        }

        public IEnumerable<OutputTransducer> SupportedOutputs => new[] { OutputTransducer.PhoneRight, OutputTransducer.PhoneLeft };

        public IEnumerable<TransducerType> GetSupportedTransducerTypes(OutputTransducer outputTransducer) =>
            SupportedOutputs.Contains(outputTransducer) ? PhoneTypes : new TransducerType[0];

        public ITransducerSetup GetTransducerSetup(OutputTransducer outputTransducer) => new MarsTransducerSetup(device, outputTransducer);

        /// <summary>Each setup is stored on the device as it is set, so nothing is left to send.</summary>
        public void Apply()
        {
        }

        /// <summary>The AD226 has no free field loudspeakers and no factory calibration to load.</summary>
        public IFreeFieldSetup FreeFieldSetup => null;

        public void LoadPreCalibration(IEnumerable<OutputTransducer> outputs) => throw new NotSupportedException();

        public string GetFullName(TransducerType transducerType) =>
            transducerType == TransducerType.None ? "None" : transducerType + " earphone";
    }

    /// <summary>The transducer of one output, kept on the device.</summary>
    class MarsTransducerSetup : ITransducerSetup
    {
        readonly MarsHardware device;
        readonly string key;

        public MarsTransducerSetup(MarsHardware device, OutputTransducer output)
        {
            this.device = device;
            key = "Aud." + MarsHardware.Side(output) + ".";
        }

        public TransducerType TransducerType
        {
            get => device.GetValue(MarsHardware.AudSet, key + "TransducerType", TransducerType.TDH39);
            set => device.SetValue(MarsHardware.AudSet, key + "TransducerType", value);
        }

        public string Serial
        {
            get => device.GetValue(MarsHardware.AudSet, key + "Serial", "");
            set => device.SetValue(MarsHardware.AudSet, key + "Serial", value);
        }

        public bool Linearized => false;
    }

    /// <summary>
    /// Calibration of one output, signal and frequency. The calibration value (dB) is how far the earphone at the
    /// output's full scale lies above the standard's maximum level, so the device plays a level L dB HL at
    /// L - MaxLevelHL - CalibrationValue dB below full scale. Each output, transducer type, signal, frequency and
    /// filter keeps its own value.
    /// </summary>
    class MarsAudiometerCalibration : IAudiometerCalibration
    {
        const double DefaultCalibrationValue = 20;
        readonly MarsHardware device;
        readonly MarsCalibrationSetup setup;
        double calibrationLevel = double.MinValue;

        public MarsAudiometerCalibration(MarsHardware device, IAudiometerStandard standard, MarsCalibrationSetup setup)
        {
            this.device = device;
            this.setup = setup;
            Standard = standard;
        }

        public IAudiometerStandard Standard { get; }
        public OutputTransducer Output { get; set; }
        public SignalType Signal { get; set; }
        public int Frequency { get; set; }
        public FilterType Filter { get; set; }
        public bool Running { get; private set; }
        public double MinCalibrationValue => 0;
        public double MaxCalibrationValue => 40;

        /// <summary>dB SPL under the DbSpl method, dB HL otherwise; by default the standard's calibration level.</summary>
        public double CalibrationLevel
        {
            get
            {
                if (calibrationLevel != double.MinValue)
                    return calibrationLevel;
                double hlToSpl = Info.HlSplConversion;
                double spl = Standard.GetDefaultCalibrationLevel(Signal, TransducerType, Frequency, Filter, hlToSpl);
                return Standard.CalibrationMethod == LevelMode.DbSpl ? spl : spl - hlToSpl;
            }
            set => calibrationLevel = value;
        }

        public double CalibrationValue
        {
            get => device.GetValue(MarsHardware.AudSet, Key, DefaultCalibrationValue);
            set
            {
                if (value < MinCalibrationValue || value > MaxCalibrationValue)
                    throw new ArgumentOutOfRangeException(nameof(value), value, "The calibration value must lie between " + MinCalibrationValue + " and " + MaxCalibrationValue + ".");
                device.SetValue(MarsHardware.AudSet, Key, value);
                UpdateConfiguration();
            }
        }

        public void UpdateConfiguration()
        {
            if (!Running)
                return;
            var info = Info;
            double hl = Standard.CalibrationMethod == LevelMode.DbSpl ? CalibrationLevel - info.HlSplConversion : CalibrationLevel;
            device.Sound = new AudiometerSound { Output = Output, Signal = Signal, Frequency = Frequency, Level = hl - info.MaxLevelHL - CalibrationValue };
        }

        public void Start()
        {
            Running = true;
            UpdateConfiguration();
        }

        public void Stop()
        {
            if (!Running)
                return;
            Running = false;
            device.Sound = null;
        }

        TransducerType TransducerType => setup.GetTransducerSetup(Output).TransducerType;

        CalibrationInfo Info => Standard.GetAudiometerStandardValue(Signal, TransducerType, Frequency, Filter, FreeFieldMode.Off, 0) ??
            throw new ArgumentOutOfRangeException(nameof(Signal), "The standard holds no value for this output, signal and frequency.");

        string Key => "Aud." + MarsHardware.Side(Output) + "." + TransducerType + "." + (int)Signal + "." + Frequency + "Hz." + (int)Filter;
    }
}
