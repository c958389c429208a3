using System;
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// Loads and saves the patients (clients) of a device with a file system, from their client
    /// files. Reading and writing the client data is not written yet.
    /// </summary>
    internal class JalbetorPatientLoadSaveStrategy : IPatientLoadSaveStrategy
    {
        private readonly JalbetorHardware jalbetorHardware;
        private readonly IFileHandler fileHandler;
        private readonly CommunicationHelper communicationHelper;

        public JalbetorPatientLoadSaveStrategy(JalbetorHardware jalbetorHardware, IFileHandler fileHandler, CommunicationHelper communicationHelper)
        {
            this.jalbetorHardware = jalbetorHardware;
            this.fileHandler = fileHandler;
            this.communicationHelper = communicationHelper;
        }

        public string HardwareName => jalbetorHardware.ProductName;

        public IEnumerable<SyncPatient> LoadList()
        {
            throw new NotImplementedException();
        }

        public void LoadPatient(SyncPatient patient)
        {
            throw new NotImplementedException();
        }

        public void SavePatient(SyncPatient patient)
        {
            throw new NotImplementedException();
        }

        public void RemovePatient(SyncPatient patient)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<XmlSession> LoadSessionList(SyncPatient patient)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Has the device read its client list again.
        /// </summary>
        public void UpdateClientList()
        {
            communicationHelper.SendCommand(Command.ReloadClients);
        }
    }
}
