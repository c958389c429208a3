// Stand-in for the maker's audiometer standards engine ZALNERO.Common.AudiometerCore.Calibration.AudiometerStandard
// (library not in this repository). It reads a table of standard values per transducer, signal and frequency and
// answers for the chosen tone and speech standard. The members are those the AD226 calibration and 011 call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using ZALNERO.Common.AudiometerCore.Calibration.StandardCorrection;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.AudiometerCore.Calibration.StandardCorrection
{
    /// <summary>A device-specific change to the standard's values (fewer signals or frequencies, lower maxima).</summary>
    public interface IStandardCorrection
    {
        IEnumerable<CalibrationInfo> Correct(TransducerType transducerType, IEnumerable<CalibrationInfo> infos);
    }
}

namespace ZALNERO.Common.AudiometerCore.Calibration
{
    /// <summary>The conditions the standard's values refer to. The table holds only the standard's own (earphone
    /// couplers as the standards name them), which is what its callers ask for (null).</summary>
    public class CalibrationConditions
    {
        public CalibrationConditions(object conditions)
        {
        }
    }

    /// <summary>
    /// The standard's values: per transducer type rows of signal, frequencies, reference levels (dB SPL at 0 dB HL)
    /// and maximum levels (dB HL). A row with a Standard attribute holds for that standard only: tone rows follow
    /// the tone standard, speech rows the speech standard.
    /// </summary>
    public class AudiometerStandard : IAudiometerStandard
    {
        private const double MinLevelHl = -10;
        private readonly XmlElement root;
        private IStandardCorrection[] corrections = new IStandardCorrection[0];
        private HashSet<SignalType> supportedSignals;

        public AudiometerStandard(XmlDocument document, CalibrationConditions conditions)
        {
            root = document.DocumentElement;
            CurrentToneStandard = ToneStandards.FirstOrDefault();
            CurrentSpeechStandard = SpeechStandards.FirstOrDefault();
        }

        public IStandardCorrection[] StandardCorrections { set => corrections = value ?? new IStandardCorrection[0]; }

        /// <summary>The signals the device plays; the others are left out of every answer (all when not set).</summary>
        public IEnumerable<SignalType> SupportedSignals { set => supportedSignals = value == null ? null : new HashSet<SignalType>(value); }

        public IEnumerable<string> ToneStandards => Names("ToneStandard");
        public IEnumerable<string> SpeechStandards => Names("SpeechStandard");
        public string CurrentToneStandard { get; set; }
        public string CurrentSpeechStandard { get; set; }
        public LevelMode CalibrationMethod { get; set; }
        public PreferredCalibrationLevel PreferredCalibrationLevel { get; set; }

        /// <summary>Null for an output that is no side's (bone, free field speakers, none).</summary>
        public static bool? IsLeftSide(OutputTransducer output)
        {
            switch (output)
            {
                case OutputTransducer.PhoneLeft:
                case OutputTransducer.InsertLeft:
                case OutputTransducer.MaskingLeft:
                    return true;
                case OutputTransducer.PhoneRight:
                case OutputTransducer.InsertRight:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>True for circumaural and supra-aural earphones (not inserts, bone or free field).</summary>
        public static bool IsPhone(TransducerType transducerType)
        {
            switch (transducerType)
            {
                case TransducerType.TDH39:
                case TransducerType.HDA280:
                case TransducerType.DD45:
                case TransducerType.DD65:
                case TransducerType.DD65v2:
                case TransducerType.DD450:
                case TransducerType.HDA300:
                case TransducerType.Holmco8103:
                case TransducerType.Conventional:
                case TransducerType.Extended:
                case TransducerType.Puretone:
                case TransducerType.Jalbetor:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>The standards table that comes with the library.</summary>
        public static XmlDocument LoadAudiometerStandard()
        {
            var document = new XmlDocument { XmlResolver = null };
            document.LoadXml(StandardTable.Xml);
            return document;
        }

        public ExtendedRangeMode GetExtendedRangeMode(TransducerType transducerType)
        {
            var node = Transducer(transducerType);
            return node != null && node.GetAttribute("ExtendedRange") == "Enabled" ? ExtendedRangeMode.Enabled : ExtendedRangeMode.Disabled;
        }

        public IList<CalibrationInfo> GetCalibrationInfo(TransducerType transducerType, FreeFieldMode freeFieldMode, int freeFieldAngle)
        {
            IEnumerable<CalibrationInfo> infos = Rows(transducerType);
            foreach (var correction in corrections)
                infos = correction.Correct(transducerType, infos);
            return infos.ToList();
        }

        /// <summary>A value given without a filter holds for every filter. A signal, frequency and filter the standard
        /// holds no value for (e.g. left out by a correction) has no reference level and no range: its maximum is the
        /// lowest level. Null only for a transducer type the standard does not know.</summary>
        public CalibrationInfo GetAudiometerStandardValue(SignalType signalType, TransducerType transducerType, int frequency,
            FilterType filterType, FreeFieldMode freeFieldMode, int freeFieldAngle)
        {
            if (Transducer(transducerType) == null)
                return null;
            var infos = GetCalibrationInfo(transducerType, freeFieldMode, freeFieldAngle)
                .Where(i => i.Signal == signalType && i.Frequency == frequency).ToList();
            return infos.FirstOrDefault(i => i.Filter == filterType) ?? infos.FirstOrDefault(i => i.Filter == FilterType.Off) ??
                new CalibrationInfo { Signal = signalType, Frequency = frequency, Filter = filterType, MaxLevelHL = MinLevelHl, MinLevelHL = MinLevelHl };
        }

        /// <summary>The maximum level per frequency, in dB SPL for DbSpl and in dB HL otherwise; frequencies without a
        /// value are left out.</summary>
        public IEnumerable<LevelInfo> GetMaxLevels(SignalType signalType, TransducerType transducerType, IEnumerable<int> frequencies,
            FilterType filterType, LevelMode levelMode, FreeFieldMode freeFieldMode, int freeFieldAngle)
        {
            var infos = GetCalibrationInfo(transducerType, freeFieldMode, freeFieldAngle);
            foreach (var frequency in frequencies)
            {
                var info = infos.FirstOrDefault(i => i.Signal == signalType && i.Frequency == frequency && i.Filter == filterType);
                if (info != null)
                    yield return new LevelInfo { SignalType = signalType, Frequency = frequency, Level = levelMode == LevelMode.DbSpl ? info.MaxLevelSPL : info.MaxLevelHL };
            }
        }

        /// <summary>The lowest or highest level of the signal, in the unit of the calibration method.</summary>
        public double GetMinMaxCalibrationValue(CalibrationInfo calibrationInfo, TransducerType transducerType, LevelMode levelMode, bool returnMaxLevel)
        {
            if (levelMode == LevelMode.DbSpl)
                return returnMaxLevel ? calibrationInfo.MaxLevelSPL : calibrationInfo.MinLevelSPL;
            return returnMaxLevel ? calibrationInfo.MaxLevelHL : calibrationInfo.MinLevelHL;
        }

        /// <summary>dB kept free above a speech signal's level for its peaks.</summary>
        public int GetSpeechReservedRange(TransducerType transducerType)
        {
            var node = Transducer(transducerType);
            return node != null && node.HasAttribute("SpeechReserve") ? int.Parse(node.GetAttribute("SpeechReserve"), CultureInfo.InvariantCulture) : 0;
        }

        /// <summary>The level (dB SPL) a signal is calibrated at: 60 dB HL, or the signal's maximum for PeakDbSpl.</summary>
        public double GetDefaultCalibrationLevel(SignalType signalType, TransducerType transducerType, int frequency, FilterType filterType, double hlToSpl)
        {
            if (PreferredCalibrationLevel == PreferredCalibrationLevel.PeakDbSpl)
            {
                var info = GetAudiometerStandardValue(signalType, transducerType, frequency, filterType, FreeFieldMode.Off, 0);
                if (info != null)
                    return info.MaxLevelHL + hlToSpl;
            }
            return 60 + hlToSpl;
        }

        private IEnumerable<string> Names(string element) =>
            root.SelectNodes(element).Cast<XmlElement>().Select(e => e.InnerText).ToList();

        private XmlElement Transducer(TransducerType transducerType) =>
            root.SelectNodes("Transducer").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("Type") == transducerType.ToString());

        private IEnumerable<CalibrationInfo> Rows(TransducerType transducerType)
        {
            var node = Transducer(transducerType);
            if (node == null)
                yield break;
            foreach (XmlElement row in node.SelectNodes("Values"))
            {
                var frequencies = Numbers(row, "Hz");
                var spl = Numbers(row, "Spl");
                var maxHl = Numbers(row, "MaxHl");
                var filter = row.HasAttribute("Filter") ? (FilterType)Enum.Parse(typeof(FilterType), row.GetAttribute("Filter")) : FilterType.Off;
                foreach (var name in row.GetAttribute("Signal").Split(' '))
                {
                    var signal = (SignalType)Enum.Parse(typeof(SignalType), name);
                    if (supportedSignals != null && !supportedSignals.Contains(signal))
                        continue;
                    // Speech follows the speech standard; tones and noises at a frequency follow the tone standard.
                    var standard = signal == SignalType.Speech ? CurrentSpeechStandard : CurrentToneStandard;
                    if (row.HasAttribute("Standard") && row.GetAttribute("Standard") != standard)
                        continue;
                    for (int i = 0; i < frequencies.Length; i++)
                        yield return new CalibrationInfo
                        {
                            Signal = signal, Frequency = (int)frequencies[i], Filter = filter,
                            HlSplConversion = spl[i], MaxLevelHL = maxHl[i], MinLevelHL = MinLevelHl
                        };
                }
            }
        }

        private static double[] Numbers(XmlElement row, string attribute) =>
            row.GetAttribute(attribute).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }
}
