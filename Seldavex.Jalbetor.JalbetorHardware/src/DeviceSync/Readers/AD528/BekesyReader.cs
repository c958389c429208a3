/*
 * Builds Bekesy audiogram XML from four threshold sets: phone and insert, each continuous and
 * pulsed. ReadSide hands all four to SessionData.GetSideData. GetElements calls AppendBekesyData
 * for each set and ear, producing one Measured/Auto element for every ear and set that has data.
 * Each Auto holds one AutoPoint per session frequency whose level is not 127.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    internal class BekesyReader : IDataReader<BekesyData>
    {
        public string TestName { get; } = "Bekesy";

        public Side ReadSide(BekesyData data)
        {
            return SessionData.GetSideData(data.PhoneHlContinuous, data.PhoneHlPulse,
                data.InsertHlContinuous, data.InsertHlPulse);
        }

        public IEnumerable<XElement> GetElements(BekesyData data)
        {
            // Order is fixed: all four left-ear sets, then the same four for the right ear; a set
            // without data for that ear yields null.
            yield return AppendBekesyData(Side.Left, data.PhoneHlContinuous, true);
            yield return AppendBekesyData(Side.Left, data.PhoneHlPulse, false);
            yield return AppendBekesyData(Side.Left, data.InsertHlContinuous, true);
            yield return AppendBekesyData(Side.Left, data.InsertHlPulse, false);
            yield return AppendBekesyData(Side.Right, data.PhoneHlContinuous, true);
            yield return AppendBekesyData(Side.Right, data.PhoneHlPulse, false);
            yield return AppendBekesyData(Side.Right, data.InsertHlContinuous, true);
            yield return AppendBekesyData(Side.Right, data.InsertHlPulse, false);
        }

        public IEnumerable<XElement> GetSettingsElements(BekesyData data)
        {
            yield break;
        }

        private static XElement AppendBekesyData(Side side, AudThresholds audThresholds, bool continuous)
        {
            var thresholdData = audThresholds.GetThresholdData(side);

            if (!thresholdData.HasData)
                return null;

            HardwareTransducerType transducerType = audThresholds.Transducer;

            // The header records ear, conduction type derived from the transducer, and
            // presentation; pulsed sets arrive with continuous false and are labelled Multi.
            XElement autoElement = new XElement("Auto", new XElement[]
            {
                new XElement("Earside", side),
                new XElement("ConductionTypes", DataConverter.GetConductionType(transducerType)),
                new XElement("SignalType", "Undefined"),
                new XElement("PresentationType", (continuous) ? "Continuous" : "Multi"),
                new XElement("Bekesy", "True")
            });

            // Levels is indexed by frequency position, so it needs at least as many entries as
            // SessionData.Frequencies. A null returned for a level of 127 is ignored by
            // XElement.Add, so that frequency is simply absent.
            autoElement.Add(SessionData.Frequencies.Select((int frequency, int i) =>
            {
                int thr = thresholdData.Levels[i];

                if (thr == 127)
                    return null;

                // Only the UT fields carry the measured level; the MT intensities are always
                // written as int.MinValue with status Undefined.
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
