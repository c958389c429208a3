/*
 * Reads the patients and sessions stored on the simulated units through IDeviceSync and checks the
 * sessions, which come as XML elements, with XPath queries. Values returns the matched texts
 * joined by spaces, in document order. The tests cover the AD528 patient list: record versions,
 * deletion, and the DataTransferEvent raised when the unit stores a session. They also cover an
 * unreadable record, SyncPatient equality and hashing, the Pilot's single current patient, and
 * MultiJalbetorHardware, which builds one connected model for each unit of a product.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Xunit;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.UsbCommunication;

namespace JalbetorHardware.Tests
{
    // The patients and sessions on the units (IDeviceSync), and several units of a product at once.
    public class DeviceSyncTests : UnitTests
    {
        [Fact]
        public void DeviceSync_OnTheAD528_ListsThePatientsWithTheirTests_DeletesOne_AndTellsWhenTheUnitStoresData()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var sync = Connect(JalbetorDevice.AD528).GetInterface<IDeviceSync>();
            // A patient's ToString gives "Last, First - Id".
            var patients = sync.PatientList.Patients.ToArray();
            Assert.Equal(new[] { "Berg, Anna - P-1001", "Lind, Bo - P-1002" }, patients.Select(patient => patient.ToString()));
            // The first patient's unique id is taken from its record.
            Assert.Equal(new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301"), patients[0].UniqueId);
            // The unit marks a patient changed on it with an id of all ones: it has none.
            Assert.Equal(Guid.Empty, patients[1].UniqueId);

            // A version 3 record with every test, read by each reader.
            var session = patients[0].XmlSessions.Single().Session;
            Assert.Equal("AD528 Audiometer", (string)session.Attribute("Hardware"));
            Assert.Equal(new DateTime(2024, 3, 1, 10, 20, 0), (DateTime)session.Attribute("Date"));
            Assert.Equal(new[] { "Tone", "Weber", "HughsonWestlake", "Bekesy", "SISI", "ABLB", "Speech" },
                session.Elements("Test").Select(test => (string)test.Attribute("Name")));
            // Only right-ear air-conduction points are selected, eight in all.
            Assert.Equal("10 15 20 20 25 30 40 55", Values(session, "Test[@Name='Tone']/Measured/Tone[Earside='Right' and ConductionTypes='AC']/TonePoint/IntensityUT"));
            // The "|" union keeps document order: the unmasked threshold at 3000, then the masked
            // one, then the status at 6000, which is NoResponse.
            Assert.Equal("35 55 NoResponse", Values(session, "Test[@Name='Tone']/Measured/Tone[Earside='Left']/TonePoint[Frequency=3000]/IntensityMT"
                + " | Test[@Name='Tone']/Measured/Tone[Earside='Left']/TonePoint[Frequency=3000]/IntensityMTMasked"
                + " | Test[@Name='Tone']/Measured/Tone[Earside='Left']/TonePoint[Frequency=6000]/StatusUT"));
            // The starts-with test matches both IntensityMT and IntensityMTMasked at 250.
            Assert.Equal("5 40", Values(session, "Test[@Name='Tone']/Measured/Tone[ConductionTypes='BC']/TonePoint[Frequency=250]/*[starts-with(name(), 'IntensityMT')]"));
            Assert.Equal("HeardCenter HeardRight HeardLeft", Values(session, "Test[@Name='Weber']//ThresholdStatus"));
            Assert.Equal("10 15 20 25 30 40", Values(session, "Test[@Name='HughsonWestlake']//Auto[Earside='Right']/AutoPoint/IntensityUT"));
            Assert.Equal("15 20 25 30 35 45", Values(session, "Test[@Name='Bekesy']//Auto[Earside='Left']/AutoPoint/IntensityUT"));
            Assert.Equal("75 25", Values(session, "Test[@Name='SISI']//NumResponses"));
            Assert.Equal("45 70 85", Values(session, "Test[@Name='ABLB']//ABLBPoint/IntensityR"));
            Assert.Equal("40 50 25", Values(session, "Test[@Name='Speech']//SpeechPoint/Score"));
            // Word and RepeatedCorrectly alternate for each word in the Speech test.
            Assert.Equal("ship true fish false", Values(session, "Test[@Name='Speech']//SpeechWord/*[self::Word or self::RepeatedCorrectly]"));
            // A version 1 record.
            Assert.Equal("30 35 40 45 50 55 60 70", Values(patients[1].XmlSessions.Single().Session, "Test/Measured/Tone/TonePoint/IntensityUT"));

            // Remove deletes the patient on the unit, and the list is refreshed. The unit's client
            // list afterwards holds only the first patient's folder.
            sync.PatientList.Remove(patients[1]);
            Assert.Equal(new[] { "Berg, Anna - P-1001" }, sync.PatientList.Patients.Select(patient => patient.ToString()));
            // The unit read its client list again.
            Assert.Equal(new[] { "00000001" }, unit.Clients);

            var transfers = 0;
            // The handler is attached before the unit stores, because the event is counted at once
            // and nothing waits for it.
            sync.DataTransferEvent += () => transfers++;
            // StoreSession adds a session to client 1, so that patient now has two sessions.
            unit.StoreSession(1, "3;2024-05-06 08:30:00", new Dictionary<string, string> { ["Tone.PhoneHl"] = "11 1 3 0;- - - - 25 - - - - - -;- - - - - - - - - - -" });
            Assert.Equal(1, transfers);
            Assert.Equal(2, sync.PatientList.Patients.Single().XmlSessions.Count());
        }

        [Fact]
        public void DeviceSync_APatientWhoseRecordCannotBeRead_HasNoSessions()
        {
            // A version 3 record cut short after its header.
            Unit(JalbetorDevice.AD528).WriteFile(@"CLIENTS\00000002\00000002.DAT", new byte[] { 8, 0, 3, 0 });
            // The patients are cast to SyncPatient to reach LastName and HasData.
            var patients = Connect(JalbetorDevice.AD528).GetInterface<IDeviceSync>().PatientList.Patients.Cast<SyncPatient>().ToArray();
            var patient = patients.Single(p => p.LastName == "Lind");
            // The cut-short record gives HasData false and no sessions, without an exception, and
            // the other patient's data is still read.
            Assert.False(patient.HasData);
            Assert.Empty(patient.XmlSessions);
            Assert.True(patients.Single(p => p.LastName == "Berg").HasData);
        }

        [Fact]
        public void SyncPatient_PatientsEqualByUniqueIdOrByTheirPlace_HaveOneHashCode_SoASetFindsThem()
        {
            var id = new Guid("3f2504e0-4f89-11d3-9a0c-0305e82c3301");
            // MetaData holds the patient's folder on the unit.
            var patient = new SyncPatient(id, "Anna", "Berg", "P-1001") { MetaData = new PatientMetaData(@"CLIENTS\00000001") };
            // The same patient in another folder, and the patient changed on the unit (no unique id) in its folder.
            var moved = new SyncPatient(id, "Anna", "Berg", "P-1001") { MetaData = new PatientMetaData(@"CLIENTS\00000003") };
            var changed = new SyncPatient(Guid.Empty, "Anna", "Berg", "P-1001") { MetaData = new PatientMetaData(@"CLIENTS\00000001"), OnHardware = true };
            var patients = new HashSet<SyncPatient> { patient };
            // Equality holds by unique id across folders, and by folder when one side has no
            // unique id.
            Assert.True(patient.Equals(moved));
            // For the set to find both, their hash codes must agree with the original. The hash
            // therefore can rest neither on the unique id nor on the folder.
            Assert.True(patients.Contains(moved));
            Assert.True(patient.Equals(changed));
            Assert.True(patients.Contains(changed));
        }

        [Fact]
        public void DeviceSync_OnASinglePatientProduct_GivesTheCurrentClient_DeletesIt_AndTellsWhenTheUnitStoresData()
        {
            var unit = Unit(JalbetorDevice.Pilot);
            var sync = Connect(JalbetorDevice.Pilot).GetInterface<IDeviceSync>();
            // The Pilot keeps a single current client, so the list has exactly one patient with
            // one session.
            var patient = sync.PatientList.Patients.Single();
            var session = patient.XmlSessions.Single().Session;
            Assert.Equal(new DateTime(2024, 5, 1, 11, 0, 0), (DateTime)session.Attribute("Date"));
            Assert.Equal("10 15 20 25 35 45", Values(session, "Test[@Name='Tone']/Measurement[Earside='Right']/Thresholds/Threshold/Intensity"));

            // Removing that patient leaves the list empty.
            sync.PatientList.Remove(patient);
            Assert.Empty(sync.PatientList.Patients);

            var transfers = 0;
            sync.DataTransferEvent += () => transfers++;
            // StoreTest stores one measurement on the unit. It raises the event once, and a
            // patient with that single session appears again.
            unit.StoreTest("AC", "1 1 3 0;- - - - 30 - - - - - -;- - - - - - - - - - -");
            Assert.Equal(1, transfers);
            Assert.Equal("30", Values(sync.PatientList.Patients.Single().XmlSessions.Single().Session, "Test/Measurement/Thresholds/Threshold/Intensity"));
        }

        [Fact]
        public void MultiJalbetorHardware_Detect_GivesAModelPerUnit_EachConnectedToItsOwn()
        {
            // The simulation holds two Pilot units, and each should get its own model.
            var units = SimulatedDevice.Devices.OfType<JalbetorDevice>().Where(unit => unit.ProductId == JalbetorDevice.Pilot).ToArray();
            // PcControlMode.On is handed to every model, and each unit is checked for it below.
            var multi = new MultiJalbetorHardware(PcControlMode.On, new ProductIdHandler(JalbetorDevice.Pilot));
            multi.Detect();
            var models = multi.Hardwares.ToArray();
            try
            {
                Assert.Equal(2, models.Length);
                WaitUntil(() => models.All(model => model.IsConnected));
                // Each model holds its own hardware object.
                Assert.NotSame(models[0].Hardware, models[1].Hardware);
                // Each unit was connected and set to the models' PC control mode.
                Assert.All(units, unit => Assert.Equal((byte)PcControlMode.On, unit.PcControlMode));
            }
            finally
            {
                // Every detected model is disconnected in finally, even if an assertion fails.
                foreach (var model in models)
                    model.Disconnect();
            }
        }
    }
}
