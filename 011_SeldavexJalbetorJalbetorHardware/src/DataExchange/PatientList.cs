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
    }
}
