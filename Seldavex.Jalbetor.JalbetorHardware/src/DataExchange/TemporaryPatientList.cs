using System;
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.Pilot;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The one patient a single-patient device holds (its current client): a patient without
    /// name or id whose session is the device's client record, there while the record holds test
    /// data.
    /// </summary>
    internal class TemporaryPatientList : IPatientList
    {
        /// <summary>
        /// The client id of the device's current client.
        /// </summary>
        private const short CurrentClient = 0;

        private readonly JalbetorHardware jalbetorHardware;
        private readonly CommunicationHelper communicationHelper;

        public TemporaryPatientList(JalbetorHardware jalbetorHardware, CommunicationHelper communicationHelper)
        {
            this.jalbetorHardware = jalbetorHardware;
            this.communicationHelper = communicationHelper;
        }

        public IEnumerable<IPatient> Patients
        {
            get
            {
                var record = communicationHelper.SendCommandGetData(Command.ReadClientData).ReadStructure<PilotClientData>();
                var test = XmlSession.CreateTest(new PilotToneReader(), record.AudData);
                if (test == null)
                    return new IPatient[0];

                var session = XmlSession.Create(jalbetorHardware.ProductName, VersionHelper.GetDatetimeFromFirmware(record.Date, record.Time), test);
                return new IPatient[] { new SyncPatient(Guid.Empty, "", "", "", session) };
            }
        }

        public void Remove(IPatient patient)
        {
            communicationHelper.SendCommand(Command.DeleteClient, CurrentClient);
        }
    }
}
