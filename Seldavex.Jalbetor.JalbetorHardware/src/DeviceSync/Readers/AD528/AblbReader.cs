/*
 * Turns stored ABLB results into XML for the sync output. ReadSide reports Both whenever the data
 * set has any data, with no per-ear check. GetElements emits one Measured element per transducer
 * slot (phone, insert, free field). Each slot's points are matched to frequencies by array
 * position through DataPoint, and each point's left and right measured levels are paired into
 * ABLBPoint elements. No settings elements are produced.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using AblbPoint = Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1.AblbPoint;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    internal class AblbReader : IDataReader<AblbData>
    {
        public string TestName { get; } = "ABLB";

        public Side ReadSide(AblbData data)
        {
            if (!data.HasData)
                return Side.None;

            return Side.Both;
        }

        public IEnumerable<XElement> GetElements(AblbData data)
        {
            // Three items are yielded in this fixed order; a slot without stored points yields
            // null rather than being skipped.
            yield return AppendData(data.Phone);
            yield return AppendData(data.Insert);
            yield return AppendData(data.FreeField);
        }

        public IEnumerable<XElement> GetSettingsElements(AblbData data)
        {
            yield break;
        }

        private static XElement AppendData(AblbThreshold ablbThreshold)
        {
            var data = ablbThreshold.Data;

            // This tests StoredPoints while the per-point filter below tests HasData, so a slot
            // can pass here yet produce an empty Measured element.
            if (!AnyData(data))
                return null;

            // Zip stops at the shorter sequence: three left levels and two right levels give two
            // ABLBPoint elements.
            return new XElement("Measured", data
                .Select((d, i) => new DataPoint<AblbPoint>(i, d))
                .Where(point => point.Data.HasData)
                .Select(pair => new XElement("ABLB", new object[]
                {
                    new XElement("ConductionTypes", DataConverter.GetConductionType(ablbThreshold.Transducer)),
                    new XElement("Frequency", pair.Frequency),

                    pair.Data.MeasuredLeft().Zip(pair.Data.MeasuredRight(), (left, right) =>
                        new XElement("ABLBPoint", new XElement[]
                        {
                            new XElement("IntensityL", left),
                            new XElement("IntensityR", right),
                            new XElement("Comment", "")
                        }))
                }))
            );
        }

        private static bool AnyData(IEnumerable<AblbPoint> data)
        {
            return data.Any(value => value.StoredPoints != 0);
        }
    }
}
