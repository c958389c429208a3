/*
 * Converts the air-conduction thresholds of pilot audiometry data into Measurement XML. ReadSide
 * and GetElements both ask data.AC which ears have data. Each such ear becomes one Measurement
 * element of type HL, carrying its presentation, its channel signal types and one Threshold per
 * session frequency whose level is not 127. The first GetToneData overload unpacks the
 * AudThresholds fields and that ear's Threshold, then passes them to the second, which builds the
 * XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot;
using ZALNERO.Common.CommonTools.BitTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.XmlTools.Extentions;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.Pilot
{
    internal class PilotToneReader : IDataReader<PilotAudData>
    {
        public string TestName { get; } = "Tone";

        /// <summary>
        /// Gives left-only, right-only, both or none, judged from data.AC alone.
        /// </summary>
        public Side ReadSide(PilotAudData data)
        {
            if (data.AC.HasData(Side.Left))
            {
                if (data.AC.HasData(Side.Right))
                    return Side.Both;

                return Side.Left;
            }

            if (data.AC.HasData(Side.Right))
                return Side.Right;

            return Side.None;
        }

        public IEnumerable<XElement> GetElements(PilotAudData data)
        {
            // Only ears with data are yielded, left before right, so a data set with no data
            // yields nothing.
            if (data.AC.HasData(Side.Left))
                yield return GetToneData(Side.Left, false, "HL", data.AC);

            if (data.AC.HasData(Side.Right))
                yield return GetToneData(Side.Right, false, "HL", data.AC);
        }

        public IEnumerable<XElement> GetSettingsElements(PilotAudData data)
        {
            yield break;
        }

        private static XElement GetToneData(Side side, bool aided, string measurementType, AudThresholds audThresholds)
        {
            return GetToneData(side, measurementType, audThresholds.Transducer, audThresholds.SignalType, audThresholds.SignalTypeMasking, audThresholds.PresentationType, aided, audThresholds.GetThresholdData(side));
        }

        private static XElement GetToneData(Side side, string measurementType, HardwareTransducerType transducerType, SignalType signalType, SignalType signalTypeMasking, PresentationType presentationType, bool aided, Threshold data)
        {
            if (!data.HasData)
                return null;

            XElement measurement = new XElement("Measurement");
            measurement.WriteValue("Earside", side);
            measurement.WriteValue("MeasurementType", measurementType);
            measurement.WriteValue("Presentation", presentationType.ToString());
            measurement.WriteValue("SignalTypeChannel1", signalType.ToString());
            measurement.WriteValue("SignalTypeChannel2", signalTypeMasking.ToString());

            XElement thresholds = new XElement("Thresholds");
            measurement.Add(thresholds);

            thresholds.Add(SessionData.Frequencies.Select((int frequency, int i) =>
            {
                // Masked is a bit mask indexed by frequency position. For i = 3 the bit is 1 << 3
                // = 8; when it is set, the masking level Masking[3] is written, otherwise
                // MaskedIntensity is int.MinValue.
                uint bit = (uint)(1 << i);
                int intensity = data.Levels[i];

                // A level of 127 returns null, which XElement.Add ignores, so that frequency gets
                // no Threshold element.
                if (intensity == 127)
                    return null;

                bool masked = data.Masked.IsBitSet(bit);

                XElement threshold = new XElement("Threshold");
                threshold.WriteValue("Frequency", frequency);
                threshold.WriteValue("Intensity", intensity);
                threshold.WriteValue("MaskedIntensity", masked ? data.Masking[i] : int.MinValue);
                threshold.WriteValue("Status", data.GetStatus(i));
                threshold.WriteValue("Transducer", transducerType);

                return threshold;
            }));

            return measurement;
        }
    }
}
