/*
 * Converts AD528 pure-tone session data into XML measurement elements and reports which side the
 * session covers. GetElements walks thirteen threshold sets for the right ear, the same thirteen
 * for the left ear, then six binaural free-field sets. Every set goes through the shared
 * GetToneData builder, which returns null when the set holds no data. Per-ear sets take their
 * transducer and the chosen ear's thresholds from AudThresholds, while binaural sets use
 * HardwareTransducerType.None. No settings elements are produced.
 */
using ZALNERO.Common.CommonTools.BitTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.XmlTools.Extentions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using HardwareTransducerType = Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.HardwareTransducerType;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    using HardwareStructures;
    using HardwareStructures.AD528.Version1;

    internal class ToneReader : IDataReader<ToneData>
    {
        public string TestName { get; } = "Tone";

        /// <summary>
        /// Any binaural free-field set with data makes the whole session binaural. Only when all
        /// six are empty does SessionData.GetSideData decide from the thirteen per-ear sets.
        /// </summary>
        public Side ReadSide(ToneData data)
        {
            var thresholds = new[]
            {
                data.FreeFieldHlBinaural.Data,
                data.FreeFieldMclBinaural.Data,
                data.FreeFieldUCLBinaural.Data,
                data.FreeFieldHLAidedBinaural.Data,
                data.FreeFieldMclAidedBinaural.Data,
                data.FreeFieldUclAidedBinaural.Data
            };
            if (thresholds.Any(threshold => threshold.HasData))
            {
                return Side.Binaural;
            }

            return SessionData.GetSideData(data.PhoneHl, data.PhoneUcl, data.PhoneMcl,
                data.InsertHl, data.InsertUcl, data.InsertMcl,
                data.BoneHl,
                data.FreeFieldHl, data.FreeFieldMcl, data.FreeFieldUcl,
                data.FreeFieldHlAided, data.FreeFieldMclAided, data.FreeFieldUclAided);
        }

        public IEnumerable<XElement> GetElements(ToneData data)
        {
            // Each call may yield null for an empty set, so the sequence always has 32 items,
            // nulls included. The aided flag is true only for the three aided free-field sets of
            // each group.
            yield return GetToneData(Side.Right, false, "HL", data.PhoneHl);
            yield return GetToneData(Side.Right, false, "MCL", data.PhoneMcl);
            yield return GetToneData(Side.Right, false, "UCL", data.PhoneUcl);
            yield return GetToneData(Side.Right, false, "HL", data.InsertHl);
            yield return GetToneData(Side.Right, false, "MCL", data.InsertMcl);
            yield return GetToneData(Side.Right, false, "UCL", data.InsertUcl);
            yield return GetToneData(Side.Right, false, "HL", data.BoneHl);
            yield return GetToneData(Side.Right, false, "HL", data.FreeFieldHl);
            yield return GetToneData(Side.Right, false, "MCL", data.FreeFieldMcl);
            yield return GetToneData(Side.Right, false, "UCL", data.FreeFieldUcl);
            yield return GetToneData(Side.Right, true, "HL", data.FreeFieldHlAided);
            yield return GetToneData(Side.Right, true, "MCL", data.FreeFieldMclAided);
            yield return GetToneData(Side.Right, true, "UCL", data.FreeFieldUclAided);

            yield return GetToneData(Side.Left, false, "HL", data.PhoneHl);
            yield return GetToneData(Side.Left, false, "MCL", data.PhoneMcl);
            yield return GetToneData(Side.Left, false, "UCL", data.PhoneUcl);
            yield return GetToneData(Side.Left, false, "HL", data.InsertHl);
            yield return GetToneData(Side.Left, false, "MCL", data.InsertMcl);
            yield return GetToneData(Side.Left, false, "UCL", data.InsertUcl);
            yield return GetToneData(Side.Left, false, "HL", data.BoneHl);
            yield return GetToneData(Side.Left, false, "HL", data.FreeFieldHl);
            yield return GetToneData(Side.Left, false, "MCL", data.FreeFieldMcl);
            yield return GetToneData(Side.Left, false, "UCL", data.FreeFieldUcl);
            yield return GetToneData(Side.Left, true, "HL", data.FreeFieldHlAided);
            yield return GetToneData(Side.Left, true, "MCL", data.FreeFieldMclAided);
            yield return GetToneData(Side.Left, true, "UCL", data.FreeFieldUclAided);

            yield return GetMonoToneData("HL", false, data.FreeFieldHlBinaural);
            yield return GetMonoToneData("MCL", false, data.FreeFieldMclBinaural);
            yield return GetMonoToneData("UCL", false, data.FreeFieldUCLBinaural);
            yield return GetMonoToneData("HL", true, data.FreeFieldHLAidedBinaural);
            yield return GetMonoToneData("MCL", true, data.FreeFieldMclAidedBinaural);
            yield return GetMonoToneData("UCL", true, data.FreeFieldUclAidedBinaural);
        }

        public IEnumerable<XElement> GetSettingsElements(ToneData data)
        {
            yield break;
        }

        /// <summary>
        /// Selects the thresholds for the given ear through GetThresholdData and forwards the set's
        /// transducer, signal, masking signal and presentation types.
        /// </summary>
        private static XElement GetToneData(Side side, bool aided, string measurementType, AudThresholds audThresholds)
        {
            return GetToneData(side, measurementType, audThresholds.Transducer, audThresholds.SignalType,
                audThresholds.SignalTypeMasking, audThresholds.PresentationType, aided, audThresholds.GetThresholdData(side));
        }

        /// <summary>
        /// Binaural sets carry no transducer, so None is written and Side.Binaural is used as the
        /// ear side.
        /// </summary>
        private static XElement GetMonoToneData(string measurementType,
            bool aided, BinauralAudThreshold audThresholds)
        {
            return GetToneData(Side.Binaural, measurementType, HardwareTransducerType.None, audThresholds.SignalType,
                audThresholds.SignalTypeMasking, audThresholds.PresentationType, aided, audThresholds.Data);
        }

        /// <summary>
        /// Frequency i reads Levels[i], Masking[i] and bit i of Masked, so these must cover every
        /// entry of SessionData.Frequencies.
        /// </summary>
        private static XElement GetToneData(Side side, string measurementType, HardwareTransducerType transducerType,
            SignalType signalType, SignalType signalTypeMasking, PresentationType presentationType, bool aided, Threshold data)
        {
            if (!data.HasData)
            {
                return null;
            }
            var measurementTone = new XElement("Tone");
            measurementTone.WriteValue("Earside", side);
            measurementTone.WriteValue("THCondidtion", aided ? "Aided" : "Unaided");
            measurementTone.WriteValue("ConductionTypes", DataConverter.GetConductionType(transducerType));
            measurementTone.WriteValue("Measurementtype", measurementType);
            measurementTone.WriteValue("SignalType", signalType.ToString());
            measurementTone.WriteValue("SignalTypeMasking", signalTypeMasking.ToString());
            measurementTone.WriteValue("PresentationType", presentationType.ToString());
            // Select yields null for skipped frequencies, and LINQ to XML ignores null content, so
            // no TonePoint appears for them.
            measurementTone.Add(SessionData.Frequencies.Select((frequency, i) =>
            {
                // Example: i = 3 gives 1 << 3 = 8, so the fourth frequency counts as masked when
                // bit value 8 is set in Masked.
                uint frequencyBit = ((uint)1) << i;
                int level = data.Levels[i];
                // A level of 127 skips this frequency.
                if (level == 127)
                {
                    return null;
                }

                bool masked = data.Masked.IsBitSet(frequencyBit);
                var measurementPoint = new XElement("TonePoint");
                measurementPoint.WriteValue("Frequency", frequency);
                // A masked level fills the MT fields and an unmasked level fills the UT fields.
                // The unused pair gets int.MinValue and "Undefined", so every point carries both
                // groups.
                if (masked)
                {
                    measurementPoint.WriteValue("IntensityMT", level);
                    measurementPoint.WriteValue("IntensityMTMasked", data.Masking[i]);
                    measurementPoint.WriteValue("StatusMT", data.GetStatus(i));
                    measurementPoint.WriteValue("IntensityUT", int.MinValue);
                    measurementPoint.WriteValue("StatusUT", "Undefined");
                }
                else
                {
                    measurementPoint.WriteValue("IntensityMT", int.MinValue);
                    measurementPoint.WriteValue("IntensityMTMasked", int.MinValue);
                    measurementPoint.WriteValue("StatusMT", "Undefined");
                    measurementPoint.WriteValue("IntensityUT", level);
                    measurementPoint.WriteValue("StatusUT", data.GetStatus(i));
                }

                measurementPoint.WriteValue("Comment", "");
                measurementPoint.WriteValue("Transducer", transducerType);
                return measurementPoint;
            }));

            // The Tone element is wrapped in Measured, the same outer element the speech and Weber
            // readers produce.
            return new XElement("Measured", measurementTone);
        }
    }
}
