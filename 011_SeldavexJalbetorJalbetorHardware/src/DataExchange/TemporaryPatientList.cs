using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The one patient a single-patient device holds (its current client).
    /// </summary>
    internal class TemporaryPatientList : IPatientList
    {
        private readonly JalbetorHardware jalbetorHardware;
        private readonly CommunicationHelper communicationHelper;

        public TemporaryPatientList(JalbetorHardware jalbetorHardware, CommunicationHelper communicationHelper)
        {
            this.jalbetorHardware = jalbetorHardware;
            this.communicationHelper = communicationHelper;
        }
    }
}
