/*
 * Turns the speech tests of a version 3 record into XML for a session. ReadSide sets Right or Left
 * when any of the five per-ear tests has data on that ear. It sets Binaural when either binaural
 * free field test has data, so aided free field on the left alone gives just Left. GetElements
 * chains the elements of one SingleTestReader per test, and there are no settings elements.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528.Speech
{
    using HardwareStructures.AD528.Version3;

    /// <summary>
    /// Writes the speech tests of a version 3 record: each ear of the phones, inserts, bone and
    /// free field (unaided, then aided), then the binaural free field, through SingleTestReader.
    /// </summary>
    internal class SpeechReader : IDataReader<SpeechData>
    {
        public string TestName { get; } = "Speech";

        public Side ReadSide(SpeechData data)
        {
            var duals = new[] { data.Phone, data.Insert, data.Bone, data.FreeField, data.FreeFieldAided };
            var side = Side.None;
            if (duals.Any(dual => dual.RightEar.HasData))
                side |= Side.Right;
            if (duals.Any(dual => dual.LeftEar.HasData))
                side |= Side.Left;
            if (data.FreeFieldBinaural.HasData || data.FreeFieldAidedBinaural.HasData)
                side |= Side.Binaural;
            return side;
        }

        public IEnumerable<XElement> GetElements(SpeechData data)
        {
            // Each SingleTestReader is itself a sequence of elements. SelectMany flattens the
            // twelve readers, five tests times two ears plus two binaural, into one sequence.
            return Readers(data).SelectMany(reader => reader);
        }

        public IEnumerable<XElement> GetSettingsElements(SpeechData data)
        {
            yield break;
        }

        /// <summary>
        /// Lazy: the readers are made only as GetElements is enumerated, and all of them share the
        /// record's word sets.
        /// </summary>
        private static IEnumerable<SingleTestReader> Readers(SpeechData data)
        {
            // FreeFieldAided is the only per-ear test marked as aided.
            var duals = new[] { (data.Phone, false), (data.Insert, false), (data.Bone, false), (data.FreeField, false), (data.FreeFieldAided, true) };
            foreach (var (dual, aided) in duals)
            {
                yield return new SingleTestReader(Side.Right, aided, dual.RightEar, data.WordSets);
                yield return new SingleTestReader(Side.Left, aided, dual.LeftEar, data.WordSets);
            }

            yield return new SingleTestReader(Side.Binaural, false, data.FreeFieldBinaural, data.WordSets);
            yield return new SingleTestReader(Side.Binaural, true, data.FreeFieldAidedBinaural, data.WordSets);
        }
    }
}
