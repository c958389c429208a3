/*
 * Adapts the device to the general device-sync interface: it exposes the given patient list,
 * offers no combined protocol list, and turns each DataStored event from the communication helper
 * into DataTransferEvent.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    class JalbetorDeviceSync : IDeviceSync
    {
        public JalbetorDeviceSync(CommunicationHelper communicationHelper, IPatientList patientList)
        {
            PatientList = patientList;
            communicationHelper.SetEventReceiver(Event.DataStored, _ => NotifyDataTransferEvent());
        }
        public IPatientList PatientList { get; }
        public ICombinedProtocolList CombinedProtocolList => null;
        /// <summary>
        /// Starting with an empty handler lets NotifyDataTransferEvent invoke the event with no
        /// null check, even before anyone subscribes.
        /// </summary>
        public event DataTransferDelegate DataTransferEvent = () => { };
        public void NotifyDataTransferEvent() { DataTransferEvent(); }
    }
}
