using System;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    /// <summary>
    /// One session of a patient as the readers write it: a Session element holding the tests'
    /// Measured elements.
    /// </summary>
    internal class XmlSession : IXmlSession
    {
        public XmlSession(XElement session)
        {
            Session = session;
        }

        public XElement Session { get; }

        /// <summary>
        /// A session of the device named, stored at date, with its tests (and attributes); tests
        /// without data are null and left out.
        /// </summary>
        public static XmlSession Create(string hardwareName, DateTime date, params object[] content)
        {
            return new XmlSession(new XElement("Session", new XAttribute("Hardware", hardwareName ?? ""),
                new XAttribute("Date", date), content));
        }

        /// <summary>
        /// The test the reader finds in data: its name, the ears it has data for, its settings and
        /// its results. Null when it has data for no ear.
        /// </summary>
        public static XElement CreateTest<T>(IDataReader<T> reader, T data)
        {
            var side = reader.ReadSide(data);
            if (side == Side.None)
                return null;

            return new XElement("Test", new XAttribute("Name", reader.TestName), new XAttribute("Side", side),
                reader.GetSettingsElements(data), reader.GetElements(data));
        }
    }
}
