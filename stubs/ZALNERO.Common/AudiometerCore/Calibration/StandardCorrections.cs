// Part of the stand-in for the maker's audiometer standards engine ZALNERO.Common.AudiometerCore.Calibration
// (library not in this repository): the corrections a device applies to the standard's values (fewer
// frequencies or signals, lower maxima, its own maxima), the calibration keys, and the default calibration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ZALNERO.Common.AudiometerCore.Calibration.StandardCorrection;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.AudiometerCore.Calibration
{
    /// <summary>One signal, frequency and filter of a transducer type; frequency 0 stands for every frequency in a
    /// correction (and for the noise signals, which have none).</summary>
    public class CalibrationKey
    {
        public CalibrationKey(TransducerType transducerType, SignalType signal, int frequency, FilterType filter)
        {
            TransducerType = transducerType;
            Signal = signal;
            Frequency = frequency;
            Filter = filter;
        }

        public TransducerType TransducerType { get; }
        public SignalType Signal { get; }
        public int Frequency { get; }
        public FilterType Filter { get; }

        public static Tuple<CalibrationKey, double> CreateTuple(TransducerType transducerType, SignalType signal, int frequency, FilterType filter, double db) =>
            Tuple.Create(new CalibrationKey(transducerType, signal, frequency, filter), db);

        internal bool Matches(TransducerType transducerType, CalibrationInfo info) =>
            transducerType == TransducerType && info.Signal == Signal && info.Filter == Filter && (Frequency == 0 || info.Frequency == Frequency);
    }

    /// <summary>Lowers (or raises) the maximum levels of the keys by their dB.</summary>
    public class ReducedMaxStandard : IStandardCorrection
    {
        /// <summary>Phones driven by a 2 V output stage, 6 dB below the standard's 4 V maxima; no bone output.</summary>
        public static readonly ReducedMaxStandard ReducedMaxStandard2VNoBone = new ReducedMaxStandard(
            CalibrationKey.CreateTuple(TransducerType.TDH39, SignalType.Tone, 0, FilterType.Off, -6),
            CalibrationKey.CreateTuple(TransducerType.DD45, SignalType.Tone, 0, FilterType.Off, -6));

        /// <summary>A 3 V output stage (2.5 dB below 4 V) and a small bone amplifier (10 dB lower).</summary>
        public static readonly ReducedMaxStandard ReducedMaxStandard3VPunyBoneAmp = new ReducedMaxStandard(
            CalibrationKey.CreateTuple(TransducerType.TDH39, SignalType.Tone, 0, FilterType.Off, -2.5),
            CalibrationKey.CreateTuple(TransducerType.DD45, SignalType.Tone, 0, FilterType.Off, -2.5),
            CalibrationKey.CreateTuple(TransducerType.B71, SignalType.Tone, 0, FilterType.Off, -10));

        private readonly Tuple<CalibrationKey, double>[] reductions;

        public ReducedMaxStandard(params Tuple<CalibrationKey, double>[] reductions)
        {
            this.reductions = reductions;
        }

        /// <summary>The keys as rows of 6 bytes: transducer type, signal type, filter type, frequency (UInt16, 0 for
        /// all), dB (SByte).</summary>
        public ReducedMaxStandard(byte[] rows)
            : this(Enumerable.Range(0, rows.Length / 6).Select(i => CalibrationKey.CreateTuple((TransducerType)rows[6 * i],
                (SignalType)rows[6 * i + 1], BitConverter.ToUInt16(rows, 6 * i + 3), (FilterType)rows[6 * i + 2], (sbyte)rows[6 * i + 5])).ToArray())
        {
        }

        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos)
        {
            foreach (var info in infos)
            {
                var reduction = reductions.Where(r => r.Item1.Matches(transducerType, info)).Sum(r => r.Item2);
                yield return reduction == 0 ? info : With(info, info.MaxLevelHL + reduction);
            }
        }

        internal static CalibrationInfo With(CalibrationInfo info, double maxLevelHl) => new CalibrationInfo
        {
            Signal = info.Signal, Frequency = info.Frequency, Filter = info.Filter,
            HlSplConversion = info.HlSplConversion, MaxLevelHL = maxLevelHl, MinLevelHL = info.MinLevelHL
        };
    }

    /// <summary>Leaves out the listed frequencies of each transducer type.</summary>
    public class ReduceFrequenciesCorrection : IStandardCorrection
    {
        private readonly Dictionary<TransducerType, List<int>> removed;

        public ReduceFrequenciesCorrection(Dictionary<TransducerType, List<int>> removed)
        {
            this.removed = removed;
        }

        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos) =>
            removed.TryGetValue(transducerType, out var frequencies) ? infos.Where(i => !frequencies.Contains(i.Frequency)) : infos;
    }

    /// <summary>Leaves out the noise signals of bone conductors.</summary>
    public class NoNoiseOnBoneCorrection : IStandardCorrection
    {
        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos) =>
            transducerType == TransducerType.B71 || transducerType == TransducerType.B81
                ? infos.Where(i => i.Signal == SignalType.Tone || i.Signal == SignalType.Warble)
                : infos;
    }

    /// <summary>Leaves out the frequencies above 8 kHz.</summary>
    public class NoHighFrequencies : IStandardCorrection
    {
        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos) =>
            infos.Where(i => i.Frequency <= 8000);
    }

    /// <summary>Keeps only the audiometric test frequencies (and the signals without frequency).</summary>
    public class OnlyStandardFrequencies : IStandardCorrection
    {
        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos) =>
            infos.Where(i => i.Frequency == 0 || CommonTools.Constants.StandardFrequencies.Contains(i.Frequency));
    }

    /// <summary>The free field values for the loudspeakers' set-up. The standards table here holds no free field
    /// transducer, so there is nothing to set up and the values pass unchanged.</summary>
    public class FreeFieldConfigurationStandard : IStandardCorrection
    {
        public FreeFieldConfigurationStandard(XmlDocument standard)
        {
        }

        public bool UseExactHlLevel { get; set; }

        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos) => infos;
    }

    /// <summary>Tells that custom maximum levels changed.</summary>
    public class MaxLevelsChangeObserver
    {
        public event Action<TransducerType> Changed = type => { };

        internal void Notify(TransducerType transducerType) => Changed(transducerType);
    }

    /// <summary>The user's own maximum levels (dB HL) of transducer types.</summary>
    public interface ICustomStandard
    {
        bool Active { get; set; }
        void SetMaximumLevels(TransducerType transducerType, IEnumerable<LevelInfo> levels);
        void SetMaximumLevels(TransducerType transducerType, double[] levels);
        IEnumerable<LevelInfo> GetMaxLevels(TransducerType transducerType);
    }

    /// <summary>While Active, a custom maximum (dB HL) of a signal and frequency replaces the standard's when it is
    /// lower. Levels come from Load (Transducer[@Type]/Level[@Signal][@Frequency] elements) or SetMaximumLevels; the
    /// positional form takes the maxima a device holds, in the order of its calibration keys.</summary>
    public class CustomFreeFieldStandard : ICustomStandard, IStandardCorrection
    {
        /// <summary>The frequencies of a device's calibration keys, in their order.</summary>
        private static readonly int[] DeviceFrequencies =
            { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };
        private readonly MaxLevelsChangeObserver observer;
        private readonly Dictionary<TransducerType, List<LevelInfo>> levels = new Dictionary<TransducerType, List<LevelInfo>>();

        public CustomFreeFieldStandard(MaxLevelsChangeObserver observer)
        {
            this.observer = observer;
        }

        public bool UseExactHlLevel { get; set; }

        public bool Active { get; set; }

        public void Load(XmlElement root)
        {
            foreach (XmlElement transducer in root.SelectNodes("Transducer"))
            {
                var type = (TransducerType)Enum.Parse(typeof(TransducerType), transducer.GetAttribute("Type"));
                SetMaximumLevels(type, transducer.SelectNodes("Level").OfType<XmlElement>().Select(level => new LevelInfo
                {
                    SignalType = (SignalType)Enum.Parse(typeof(SignalType), level.GetAttribute("Signal")),
                    Frequency = int.Parse(level.GetAttribute("Frequency"), CultureInfo.InvariantCulture),
                    Level = double.Parse(level.InnerText, CultureInfo.InvariantCulture)
                }));
            }
        }

        public void SetMaximumLevels(TransducerType transducerType, IEnumerable<LevelInfo> maxLevels)
        {
            levels[transducerType] = maxLevels.ToList();
            observer.Notify(transducerType);
        }

        /// <summary>The maxima (dB SPL) in the order of a device's calibration keys: the tone and the warble tone at
        /// each of its frequencies, then the noises. Each becomes the maximum (dB HL) of its signal and frequency through
        /// the table's reference level; a key the table has no value for is left out.</summary>
        public void SetMaximumLevels(TransducerType transducerType, double[] maxLevels)
        {
            var references = new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), new CalibrationConditions(null))
                .GetCalibrationInfo(transducerType, FreeFieldMode.Off, 0);
            var keys = DeviceFrequencies.SelectMany(frequency => new[] { SignalType.Tone, SignalType.Warble }.Select(signal =>
                references.FirstOrDefault(info => info.Signal == signal && info.Frequency == frequency)));
            SetMaximumLevels(transducerType, keys.Zip(maxLevels, (info, level) => new { info, level }).Where(key => key.info != null)
                .Select(key => new LevelInfo { SignalType = key.info.Signal, Frequency = key.info.Frequency, Level = Math.Round(key.level - key.info.HlSplConversion, 1) }));
        }

        public IEnumerable<LevelInfo> GetMaxLevels(TransducerType transducerType) =>
            levels.TryGetValue(transducerType, out var list) ? list.ToList() : new List<LevelInfo>();

        public IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos)
        {
            var custom = Active ? GetMaxLevels(transducerType).ToList() : new List<LevelInfo>();
            foreach (var info in infos)
            {
                var index = custom.IndexOf(new LevelInfo { SignalType = info.Signal, Frequency = info.Frequency });
                yield return index >= 0 && custom[index].Level < info.MaxLevelHL ? ReducedMaxStandard.With(info, custom[index].Level) : info;
            }
        }
    }

    /// <summary>The default calibration of transducer types: per signal, frequency and filter of the standards
    /// table the highest level the transducer gives (its maximum in dB SPL, 20 dB above the standard's).</summary>
    public class DefaultCalibrationReader
    {
        private readonly AudiometerStandard standard = new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), new CalibrationConditions(null));

        /// <summary>An element with a Transducer child holding CalibrationData elements (attributes SignalType,
        /// Frequency, Filter; child CalibrationLevel).</summary>
        public XmlElement GetDefaultCalibration(TransducerType transducerType)
        {
            var document = new XmlDocument();
            var root = (XmlElement)document.AppendChild(document.CreateElement("DefaultCalibration"));
            var transducer = (XmlElement)root.AppendChild(document.CreateElement("Transducer"));
            transducer.SetAttribute("Type", transducerType.ToString());
            foreach (var info in standard.GetCalibrationInfo(transducerType, FreeFieldMode.Off, 0))
            {
                var data = (XmlElement)transducer.AppendChild(document.CreateElement("CalibrationData"));
                data.SetAttribute("SignalType", info.Signal.ToString());
                data.SetAttribute("Frequency", info.Frequency.ToString(CultureInfo.InvariantCulture));
                data.SetAttribute("Filter", info.Filter.ToString());
                data.AppendChild(document.CreateElement("CalibrationLevel")).InnerText = (info.MaxLevelSPL + 20).ToString(CultureInfo.InvariantCulture);
            }
            return root;
        }
    }
}
