/*
 * Builds Hughson-Westlake audiogram XML from the phone and insert threshold sets. ReadSide passes
 * both sets to SessionData.GetSideData. GetElements produces, for each ear and set, a Measured
 * element wrapping an Auto header and one AutoPoint per session frequency. Unlike the Bekesy
 * reader, presentation is always Continuous and Bekesy is False.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    internal class HughsonWestlakeReader : IDataReader<HughsonWestlakeData>
    {
        public string TestName { get; } = "HughsonWestlake";

        public Side ReadSide(HughsonWestlakeData data)
        {
            return SessionData.GetSideData(data.PhoneHl, data.InsertHl);
        }

        public IEnumerable<XElement> GetElements(HughsonWestlakeData data)
        {
            // Yields left phone, left insert, right phone and right insert in that order; a set
            // with no data for that ear yields null.
            yield return AppendHughsonWestlakeData(Side.Left, data.PhoneHl);
            yield return AppendHughsonWestlakeData(Side.Left, data.InsertHl);
            yield return AppendHughsonWestlakeData(Side.Right, data.PhoneHl);
            yield return AppendHughsonWestlakeData(Side.Right, data.InsertHl);
        }

        public IEnumerable<XElement> GetSettingsElements(HughsonWestlakeData data)
        {
            yield break;
        }

        private static XElement AppendHughsonWestlakeData(Side side, AudThresholds audThresholds)
        {
            var thresholdData = audThresholds.GetThresholdData(side);

            if (!thresholdData.HasData)
                return null;

            HardwareTransducerType transducerType = audThresholds.Transducer;

            XElement autoElement = new XElement("Auto", new XElement[]
            {
                new XElement("Earside", side),
                new XElement("ConductionTypes", DataConverter.GetConductionType(transducerType)),
                new XElement("SignalType", "Undefined"),
                new XElement("PresentationType", "Continuous"),
                new XElement("Bekesy", "False")
            });

            // The lambda's index i picks both the level and its status, so Levels must cover every
            // session frequency. Levels of 127 return null, which XElement.Add skips.
            autoElement.Add(SessionData.Frequencies.Select((int frequency, int i) =>
            {
                int thr = thresholdData.Levels[i];

                if (thr == 127)
                    return null;

                // Example: a level of 35 at index 2 becomes IntensityUT 35 with status
                // GetStatus(2), while both MT intensities stay int.MinValue.
                return new XElement("AutoPoint", new XElement[]
                {
                    new XElement("Frequency", frequency),
                    new XElement("IntensityMT", int.MinValue),
                    new XElement("IntensityMTMasked", int.MinValue),
                    new XElement("StatusMT", "Undefined"),
                    new XElement("IntensityUT", thr),
                    new XElement("StatusUT", thresholdData.GetStatus(i)),
                    new XElement("Comment", ""),
                    new XElement("Transducer", transducerType)
                });
            }));

            return new XElement("Measured", autoElement);
        }
    }
}
