using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.UsbCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// The test sessions an RA360 holds, read from its client records: each is a monitor session
    /// of its own (SyncPatient of the monitor pseudo-patient), with the subject's and examiner's
    /// ids and the thresholds of both ears, and the record's slot as its place on the device.
    /// </summary>
    internal class SessionList : IPatientList
    {
        private static readonly int RecordSize = Marshal.SizeOf(typeof(RA360ClientData));

        private readonly CommunicationHelper communicationHelper;

        public SessionList(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        /// <summary>
        /// The records come back to back in one read.
        /// </summary>
        public IEnumerable<IPatient> Patients
        {
            get
            {
                var records = communicationHelper.SendCommandGetData(Command.GetMultipleClients);
                return Enumerable.Range(0, records.Length / RecordSize)
                    .Select(i => records.Skip(i * RecordSize).Take(RecordSize).ToArray().ReadStructure<RA360ClientData>())
                    .Select(CreatePatient)
                    .ToArray();
            }
        }

        public void Remove(IPatient patient)
        {
            communicationHelper.SendCommand(Command.DeleteClient, (short)((PatientMetaData)((SyncPatient)patient).MetaData).Location);
        }

        private SyncPatient CreatePatient(RA360ClientData record)
        {
            var side = (Tested(record.RightThresholds) ? Side.Right : Side.None) | (Tested(record.LeftThresholds) ? Side.Left : Side.None);
            var session = XmlSession.Create(communicationHelper.GetInternalCommunication<UsbCommunication>()?.ProductInformation.Product,
                VersionHelper.GetDatetimeFromFirmware(record.Date, record.Time),
                new XAttribute("SubjectId", record.Id), new XAttribute("ExaminerId", record.ExaminerId),
                side == Side.None ? null : new XElement("Test", new XAttribute("Name", "Tone"), new XAttribute("Side", side),
                    GetToneData(Side.Right, record.RightThresholds), GetToneData(Side.Left, record.LeftThresholds)));
            return new SyncPatient(session) { MetaData = new PatientMetaData(record.SlotIndex) };
        }

        /// <summary>
        /// Threshold i belongs to SessionData.Frequencies[i]; 127 marks a frequency not tested.
        /// </summary>
        private static bool Tested(sbyte[] thresholds) => thresholds.Any(threshold => threshold != 127);

        private static XElement GetToneData(Side side, sbyte[] thresholds)
        {
            if (!Tested(thresholds))
                return null;

            return new XElement("Measured", new XElement("Tone", new XElement("Earside", side),
                SessionData.Frequencies.Select((frequency, i) => thresholds[i] == 127
                    ? null
                    : new XElement("TonePoint", new XElement("Frequency", frequency), new XElement("IntensityUT", thresholds[i])))));
        }
    }
}
