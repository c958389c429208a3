/*
 * Maps the device's client folders to SyncPatient and XmlSession objects, doing all file work
 * through IFileHandler. LoadList makes one patient per folder under CLIENTS, with the folder path
 * as its meta data location, and later calls find the folder again through GetFolder. Saving or
 * removing a patient changes the files and then sends ReloadClients, so the device's own list
 * follows. Each session record is read into the structure of the version its header gives. One
 * reader per test then turns it into XML test elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528.Speech;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DataExchange
{
    /// <summary>
    /// Loads and saves the patients (clients) of a device with a file system, from their client
    /// files: one folder per client under CLIENTS, holding CLIENT.TXT (UTF-16 lines: unique id,
    /// first name, last name, id) and one record file (*.DAT) per session, a ClientData of the
    /// version its header gives.
    /// </summary>
    internal class JalbetorPatientLoadSaveStrategy : IPatientLoadSaveStrategy
    {
        private const string ClientsFolder = "CLIENTS";
        private const string ClientFile = "CLIENT.TXT";
        private const string SessionFiles = "*.DAT";

        /// <summary>
        /// Supplies the product name, which becomes HardwareName and the hardware name of every
        /// session created.
        /// </summary>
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
            // A folder named 0001, for example, gives the location CLIENTS\0001.
            return fileHandler.GetDirectoryNames(ClientsFolder)
                .Select(name => new SyncPatient(this, new PatientMetaData(ClientsFolder + "\\" + name)));
        }

        /// <summary>
        /// A missing line reads as empty, a missing or unreadable unique id as none.
        /// </summary>
        public void LoadPatient(SyncPatient patient)
        {
            var lines = fileHandler.ReadAllLines(GetFolder(patient) + "\\" + ClientFile, Encoding.Unicode);
            // TryParse leaves Guid.Empty when the first line is missing or is not a Guid.
            Guid.TryParse(lines.FirstOrDefault(), out var uniqueId);
            patient.LoadDataFromHardware(uniqueId, lines.ElementAtOrDefault(1) ?? "", lines.ElementAtOrDefault(2) ?? "",
                lines.ElementAtOrDefault(3) ?? "");
        }

        public void SavePatient(SyncPatient patient)
        {
            // The lines are joined with CR LF and no final line break, in the order LoadPatient
            // reads them back.
            var lines = string.Join("\r\n", patient.UniqueId, patient.FirstName, patient.LastName, patient.Id);
            // Encoding.Unicode.GetBytes gives UTF-16 little-endian without a byte order mark.
            // ReadAllLines in LoadPatient is given the same encoding.
            fileHandler.SetFile(GetFolder(patient) + "\\" + ClientFile, Encoding.Unicode.GetBytes(lines));
            // The device is told only after the file is written, so it reloads the new names.
            UpdateClientList();
        }

        public void RemovePatient(SyncPatient patient)
        {
            // Removes the whole client folder, session records included.
            fileHandler.DeleteDirectoryRecursive(GetFolder(patient));
            UpdateClientList();
        }

        /// <summary>
        /// Records of a version with no structure here are left out.
        /// </summary>
        public IEnumerable<XmlSession> LoadSessionList(SyncPatient patient)
        {
            var folder = GetFolder(patient);
            // ToArray reads every record during this call instead of on later enumeration.
            return fileHandler.GetFileNames(folder, SessionFiles)
                .Select(name => ReadSession(fileHandler.GetFile(folder + "\\" + name)))
                .Where(session => session != null)
                .ToArray();
        }

        /// <summary>
        /// Has the device read its client list again.
        /// </summary>
        public void UpdateClientList()
        {
            communicationHelper.SendCommand(Command.ReloadClients);
        }

        private static string GetFolder(SyncPatient patient)
        {
            // Works only when MetaData is a PatientMetaData whose Location is a string, as
            // LoadList makes it. Anything else throws InvalidCastException.
            return (string)((PatientMetaData)patient.MetaData).Location;
        }

        private XmlSession ReadSession(byte[] record)
        {
            // Only the header is read from the bytes first, to pick the full structure. Unknown
            // versions give null.
            switch (record.ReadStructure<ClientDataHeader>().Version)
            {
                case 1:
                    // ClientData here is the Version1 structure from the using directive. Version
                    // 3 names its own namespace in full.
                    var version1 = record.ReadStructure<ClientData>();
                    return CreateSession(version1.Date, version1.Time, version1.Tone, version1.Weber, version1.HughsonWestlake,
                        version1.Bekesy, version1.Sisi, version1.Ablb);
                case 3:
                    var version3 = record.ReadStructure<DeviceSync.HardwareStructures.AD528.Version3.ClientData>();
                    return CreateSession(version3.Date, version3.Time, version3.Tone, version3.Weber, version3.HughsonWestlake,
                        version3.Bekesy, version3.Sisi, version3.Ablb, XmlSession.CreateTest(new SpeechReader(), version3.Speech));
                default:
                    return null;
            }
        }

        /// <summary>
        /// The tests both record versions hold, each through its reader, then the given ones.
        /// </summary>
        private XmlSession CreateSession(ushort date, ushort time, ToneData tone, WeberData weber, HughsonWestlakeData hughsonWestlake,
            BekesyData bekesy, SisiDataSet sisi, AblbData ablb, params XElement[] tests)
        {
            // VersionHelper joins the firmware date and time words into one DateTime. The six
            // shared tests come first, then the extra tests, so version 3's speech test is the
            // seventh.
            return XmlSession.Create(HardwareName, VersionHelper.GetDatetimeFromFirmware(date, time), new[]
            {
                XmlSession.CreateTest(new ToneReader(), tone),
                XmlSession.CreateTest(new WeberReader(), weber),
                XmlSession.CreateTest(new HughsonWestlakeReader(), hughsonWestlake),
                XmlSession.CreateTest(new BekesyReader(), bekesy),
                XmlSession.CreateTest(new SisiReader(), sisi),
                XmlSession.CreateTest(new AblbReader(), ablb)
            }.Concat(tests).ToArray());
        }
    }
}
