/*
 * Writes SISI results for the left and right phone data, one Measured/SISI element per frequency
 * entry. ReadSide and AppendSisiData share AnyData, so an ear counts only if some entry has
 * Presentations other than 0 and 127.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    internal class SisiReader : IDataReader<SisiDataSet>
    {
        public string TestName { get; } = "SISI";

        public IEnumerable<XElement> GetElements(SisiDataSet data)
        {
            // Left entries come first, then right; an ear without data contributes nothing.
            return AppendSisiData(Side.Left, data.PhoneLeft)
                .Concat(AppendSisiData(Side.Right, data.PhoneRight));
        }

        public IEnumerable<XElement> GetSettingsElements(SisiDataSet data)
        {
            yield break;
        }

        public Side ReadSide(SisiDataSet sisiData)
        {
            Side side = Side.None;

            if (AnyData(sisiData.PhoneLeft))
                side |= Side.Left;
            if (AnyData(sisiData.PhoneRight))
                side |= Side.Right;

            return side;
        }

        private static IEnumerable<XElement> AppendSisiData(Side side, SisiData[] sisiData)
        {
            if (!AnyData(sisiData))
                return Enumerable.Empty<XElement>();

            // Only 127 is filtered here, so once an ear passes AnyData, entries with zero
            // presentations are still written. NumResponses multiplies Responses by 100 and
            // divides by 20 with integer division: 7 responses give 700 / 20 = 35, and 3 give 15.
            return sisiData
                .Select((data, i) => new DataPoint<SisiData>(i, data))
                .Where(pair => pair.Data.Presentations != 127)
                .Select(pair => new XElement("Measured",
                    new XElement("SISI", new XElement[]
                    {
                        new XElement("EarSide", side),
                        new XElement("Frequency", pair.Frequency),
                        new XElement("NumResponses",
                            (100*pair.Data.Responses)/20)
                    })
                ));
        }

        private static bool AnyData(IEnumerable<SisiData> data)
        {
            return data.Any(value => value.Presentations != 0 && value.Presentations != 127);
        }
    }
}
