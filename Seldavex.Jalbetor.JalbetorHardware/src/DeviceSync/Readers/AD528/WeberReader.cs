/*
 * Converts AD528 Weber test data into at most one binaural XML measurement, with one WeberPoint
 * for each frequency that has a threshold.
 */
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.XmlTools.Extentions;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    using HardwareStructures.AD528.Version1;

    internal class WeberReader : IDataReader<WeberData>
    {
        public string TestName { get; } = "Weber";

        /// <summary>
        /// Returns None without data and Binaural otherwise.
        /// </summary>
        public Side ReadSide(WeberData data)
        {
            if (!data.HasData)
            {
                return Side.None;
            }
            return Side.Binaural;
        }

        public IEnumerable<XElement> GetElements(WeberData data)
        {
            // Yields a single item, which is null when the bone data holds nothing.
            yield return AppendWeberData(Side.Binaural, data.BoneData);
        }

        public IEnumerable<XElement> GetSettingsElements(WeberData data)
        {
            yield break;
        }

        private static XElement AppendWeberData(Side side, WeberThreshold weberThresholds)
        {
            var data = weberThresholds.Data;
            if (!data.HasData)
            {
                return null;
            }

            var measurementTone = new XElement("Weber");
            measurementTone.WriteValue("EarSide", side);
            measurementTone.Add(SessionData.Frequencies.Select((frequency, i) =>
            {
                // Thresholds[i] and Responses[i] are read for each index of
                // SessionData.Frequencies. A threshold of 127 skips that frequency, and LINQ to
                // XML drops the resulting null.
                int level = data.Thresholds[i];
                if (level == 127)
                {
                    return null;
                }

                var measurementPoint = new XElement("WeberPoint");
                measurementPoint.WriteValue("Frequency", frequency);
                measurementPoint.WriteValue("Intensity", level);
                measurementPoint.WriteValue("ThresholdStatus", data.Responses[i].ToString());
                measurementPoint.WriteValue("Input", weberThresholds.SignalType);
                return measurementPoint;
            }));

            return new XElement("Measured", measurementTone);
        }
    }
}
