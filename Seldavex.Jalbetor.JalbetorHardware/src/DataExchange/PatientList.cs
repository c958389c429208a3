using System.Collections.Generic;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The patients of a device, loaded and saved through the strategy of the device.
    /// </summary>
    internal class PatientList : IPatientList
    {
        private readonly IPatientLoadSaveStrategy patientLoadSaveStrategy;

        public PatientList(IPatientLoadSaveStrategy patientLoadSaveStrategy)
        {
            this.patientLoadSaveStrategy = patientLoadSaveStrategy;
        }

        /// <summary>
        /// Read from the device on each call; each patient reads its details and sessions as it is
        /// made.
        /// </summary>
        public IEnumerable<IPatient> Patients => patientLoadSaveStrategy.LoadList().ToArray();

        public void Remove(IPatient patient)
        {
            patientLoadSaveStrategy.RemovePatient((SyncPatient)patient);
        }
    }
}
