/*
 * Contract for a device-specific patient store: list, load, save and remove patients, list one
 * patient's sessions, give the hardware name and refresh the client list.
 */
using System.Collections.Generic;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    internal interface IPatientLoadSaveStrategy
    { 
        IEnumerable<SyncPatient> LoadList();
        void LoadPatient(SyncPatient patient);
        void SavePatient(SyncPatient patient);
        void RemovePatient(SyncPatient patient);
        IEnumerable<XmlSession> LoadSessionList(SyncPatient patient);
        string HardwareName { get; }
        void UpdateClientList();
    }
}
