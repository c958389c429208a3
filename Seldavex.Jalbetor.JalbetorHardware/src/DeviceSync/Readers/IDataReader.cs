/*
 * Reads one test type from data of type T into XML elements, settings elements and a side; `in T`
 * lets a reader of a base type serve where a derived type is expected.
 */
using System.Collections.Generic;
using System.Xml.Linq;

using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers
{
    internal interface IDataReader<in T>
    {
        string TestName { get; }

        Side ReadSide(T data);

        IEnumerable<XElement> GetElements(T data);

        IEnumerable<XElement> GetSettingsElements(T data);
    }
}
