using System.Xml.Linq;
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
    }
}
