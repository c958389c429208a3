/*
 * Turns one stored speech test for one ear side into XML measurement elements. SingleTestReader is
 * built from the side, the aided flag, the test data and the shared word-set table, and is then
 * enumerated. GetEnumerator yields one Measured element for each of the three word-recognition
 * curves and for the MCL, UCL and SRT point sets, or null where a set has no data. Each Measured
 * element carries header fields built from the transducer and signal types cached by the
 * constructor. It then holds one SpeechPoint per stored point, and, for points tied to a word set,
 * one SpeechWord with its score card per word.
 */
using ZALNERO.Common.CommonTools.General;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using HardwareTransducerType = Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.HardwareTransducerType;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528.Speech
{
    using HardwareStructures;
    using HardwareStructures.AD528;
    using HardwareStructures.AD528.Version3;

    internal class SingleTestReader : IEnumerable<XElement>
    {
        private readonly Side side;
        private readonly bool aided;
        private readonly SpeechDataSingle data;
        private readonly SpeechWordSet[] wordSets;
        private readonly HardwareTransducerType transducerType1;
        private readonly HardwareTransducerType transducerType2;
        private readonly SignalType signalType1;
        private readonly SignalType signalType2;

        /// <summary>
        /// Channel 1 and channel 2 transducer and signal types come from index 0 and 1 of the info
        /// arrays, so both arrays need at least two entries.
        /// </summary>
        public SingleTestReader(Side side, bool aided, SpeechDataSingle data, SpeechWordSet[] wordSets)
        {
            this.side = side;
            this.aided = aided;
            this.data = data;
            this.wordSets = wordSets;
            var info = data.Info;
            transducerType1 = info.Transducer[0];
            transducerType2 = info.Transducer[1];
            signalType1 = info.SignalType[0];
            signalType2 = info.SignalType[1];
        }

        public IEnumerator<XElement> GetEnumerator()
        {
            // With no data the sequence is empty; otherwise exactly six items follow, and any of
            // them may be null.
            if (!data.HasData)
            {
                yield break;
            }

            // The three curves come from WrCurves indices 0 to 2, while MCL, UCL and SRT come from
            // Points indices 3 to 5.
            yield return GetSpeechElement(SpeechMeasurementType.WR1, data.WrCurves[0].Points);
            yield return GetSpeechElement(SpeechMeasurementType.WR2, data.WrCurves[1].Points);
            yield return GetSpeechElement(SpeechMeasurementType.WR3, data.WrCurves[2].Points);

            yield return GetSpeechElement(SpeechMeasurementType.MCL, data.Points[3]);
            yield return GetSpeechElement(SpeechMeasurementType.UCL, data.Points[4]);
            yield return GetSpeechElement(SpeechMeasurementType.SRT, data.Points[5]);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Because of params, callers can pass either an array or single points. Returns null when
        /// none of the points holds data. The channel 2 columns depend on whether any point is
        /// masked: without masking, ConductionTypesCh2 is "None" and the masking signal is written
        /// with the flag set to true.
        /// </summary>
        private XElement GetSpeechElement(SpeechMeasurementType measurementType, params SpeechPoint[] dataPoints)
        {
            if (!SpeechDataSingle.AnyData(dataPoints))
            {
                return null;
            }
            var hasMaskingData = dataPoints.Any(point => point.IsMasking());
            string earside = DataConverter.WriteSide(side, false);

            // Points for which GetSpeechPoint returns null are dropped, because LINQ to XML
            // ignores null content.
            return new XElement("Measured",
                new XElement("Speech",
                    new XElement("Earside", earside),
                    new XElement("THCondidtion", aided ? "Aided" : "Unaided"),
                    new XElement("ConductionTypes", DataConverter.GetConductionType(transducerType1)),
                    new XElement("ConductionTypesCh2", 
                        hasMaskingData ? DataConverter.GetConductionType(transducerType2) : "None"),
                    new XElement("Measurementtype", measurementType.GetMeasurementType()),
                    new XElement("MeasurementSubtype", measurementType.GetSubMeasurementType()),
                    new XElement("SignalType", DataConverter.WriteSignal(signalType1, false)),
                    new XElement("SignalTypeMasking", DataConverter.WriteSignal(signalType2, !hasMaskingData)),
                    new XElement("TransducerType", transducerType1),
                    new XElement("WrxComment", measurementType.GetMeasurementType()),
                    new XElement("MaterialType1", "Unknown"),
                    new XElement("MaterialType2", "Unknown"),
                    dataPoints.Select(point => GetSpeechPoint(point, measurementType))));
        }

        /// <summary>
        /// A point whose Percent is 127 produces no element. IntensityCh1 and IntensityCh2 are
        /// added only for binaural tests, while Intensity1 is always written. An IntensityCh2 of
        /// 127 is written as int.MinValue in Intensity1Masked.
        /// </summary>
        private XElement GetSpeechPoint(SpeechPoint point, SpeechMeasurementType measurementType)
        {
            if (point.Percent == 127)
            {
                return null;
            }

            bool isBinaural = this.side == Side.Binaural;
            var (hardwareList, wordlist) = GetWordListNames(point);
            return new XElement("SpeechPoint",
                new XElement("Score", point.Percent),
                new XElement("WordsRepeatedCorrect", point.GetWordsRepeatedCorrect()),
                new XElement("Intensity1", point.Intensity),
                WriteIntensity("IntensityCh1", point.Intensity, isBinaural),
                WriteIntensity("IntensityCh2", point.IntensityCh2, isBinaural),
                new XElement("Intensity1Masked", point.IntensityCh2 == 127 ? int.MinValue : point.IntensityCh2),
                new XElement("Status1", point.GetStatus()),
                new XElement("Comment", measurementType.GetMeasurementType()),
                new XElement("ISF440ListName", hardwareList),
                new XElement("Wordlist", wordlist),
                GetWords(point));

        }

        /// <summary>
        /// Yields one SpeechWord per word up to WordCount, which must not exceed the length of
        /// Words. FragmentIndex is the zero-based position, so the third word gets 2. No words are
        /// written when the point has no word set.
        /// </summary>
        private IEnumerable<XElement> GetWords(SpeechPoint point)
        {
            var wordSet = GetSpeechWordSet(point);
            if (wordSet == null)
            {
                yield break;
            }

            var wordList = wordSet.Value.Track;
            for (int i = 0; i < wordSet.Value.WordCount; i++)
            {
                var word = wordSet.Value.Words[i];
                yield return new XElement("SpeechWord",
                    new XElement("WordList", wordList),
                    new XElement("Word", word.Word),
                    GetScoreCard(word),
                    new XElement("FragmentIndex", i));
            }
        }

        private static IEnumerable<XElement> GetScoreCard(SpeechWord word)
        {
            // Example: MaxPhoneme 3 and PhonemeScore 2 give Score 2, CorrectNumberOfPhonemes 3 and
            // RepeatedCorrectly false.
            if (word.MaxPhoneme != 10)
            {
                yield return new XElement("Score", word.PhonemeScore);
                yield return new XElement("CorrectNumberOfPhonemes", word.MaxPhoneme);
                yield return new XElement("RepeatedCorrectly", word.MaxPhoneme == word.PhonemeScore);
                yield break;
            }

            // With MaxPhoneme = 10 only correct/ incorrect is stored, -1 is written as a score placeholder.
            bool correct = word.PhonemeScore != 0;
            yield return new XElement("Score", -1);
            yield return new XElement("CorrectNumberOfPhonemes", 3);
            yield return new XElement("RepeatedCorrectly", correct);
        }

        /// <summary>
        /// Returns the word set's Cd as the hardware list name and its Track as the word list name,
        /// or two empty strings when the point has no word set.
        /// </summary>
        private (string, string) GetWordListNames(SpeechPoint point)
        {
            var wordSet = GetSpeechWordSet(point);
            if (wordSet != null)
            {
                return (wordSet.Value.Cd, wordSet.Value.Track);
            }
            return ("", "");
        }

        /// <summary>
        /// The index is used without a range check, so it must lie inside wordSets. A point without
        /// an index gives null.
        /// </summary>
        private SpeechWordSet? GetSpeechWordSet(SpeechPoint point)
        {
            if (!point.WordSetIndex.TryGetValue(out sbyte index))
            {
                return null;
            }

            return wordSets[index];
        }

        /// <summary>
        /// The element is added only when writeIfAvailable is true; returning null leaves it out of
        /// the parent.
        /// </summary>
        private static XElement WriteIntensity(string name, sbyte intensity, bool writeIfAvailable)
        {
            if (!writeIfAvailable)
            {
                return null;
            }

            return WriteIntensity(name, intensity);
        }

        private static XElement WriteIntensity(string name, sbyte intensity)
        {
            // 127 maps to int.MinValue; any other value is written unchanged.
            if (intensity == 127)
            {
                return new XElement(name, int.MinValue);
            }
            return new XElement(name, intensity);
        }
    }
}
