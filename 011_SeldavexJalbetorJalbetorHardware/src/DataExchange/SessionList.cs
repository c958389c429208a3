using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The test sessions an RA360 holds, read from its client records.
    /// </summary>
    internal class SessionList : IPatientList
    {
        private readonly CommunicationHelper communicationHelper;

        public SessionList(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }
    }
}
