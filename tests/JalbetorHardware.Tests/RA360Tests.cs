/*
 * Checks what a connected audiometer unit reports and how measurements follow it. The unit object
 * is kept beside the connection, so a test can both drive the unit directly and inspect its state.
 * The setup test reads values from the hardware-setup interface by key. The auto-test test starts
 * a measurement, feeds it a tone from the unit, and steps it through pause, resume, stop and
 * completion on the unit side. The session test reads and deletes the sessions held on the unit.
 */
using System;
using System.Linq;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer.RemoteControl;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.UsbCommunication;
using Ear = ZALNERO.Common.GeneralHardware.Audiometer.DataExchange.Side;

namespace JalbetorHardware.Tests
{
    // The RA360's setup and daily check, its automatic test and its test sessions.
    public class RA360Tests : UnitTests
    {
        [Fact]
        public void HardwareSetup_GivesTheUnitsTestFrequenciesAndDailyCheck()
        {
            var setup = Connect(JalbetorDevice.RA360).GetInterface<IHardwareSetup>();
            // Setup values come back as object and must be cast to the shape each key holds: an
            // int array here, a DateTime and a bool below, and arrays of (frequency, level) tuples
            // for the daily-check levels.
            Assert.Equal(new[] { 500, 1000, 2000, 3000, 4000, 6000 }, (int[])setup["Frequencies"]);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 0, 0), setup["LastBioCheck"]);
            Assert.Equal(true, setup["BioCheckResult"]);
            // Ten levels in tenths of a dB, from 250 Hz.
            var right = ((int frequency, double level)[])setup["BioCheckLevelsRight"];
            Assert.Equal(new[] { 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 }, right.Select(level => level.frequency));
            Assert.Equal(new[] { 25.5, 25.0, 24.5, 25.0, 26.0, 25.0, 24.5, 24.0, 25.0, 25.5 }, right.Select(level => level.level));
            // Only the last left-ear point is checked, which must be 8000 Hz with 26.0.
            Assert.Equal((8000, 26.0), ((ValueTuple<int, double>[])setup["BioCheckLevelsLeft"]).Last());
            Assert.Equal(new DateTime(2024, 5, 6, 7, 5, 0), setup["LastListeningCheck"]);
            Assert.Equal(false, setup["ListeningCheckResult"]);
        }

        [Fact]
        public void SimpleAutoTest_SetsExaminerAndSubject_StartsPausesAndStops_AndFollowsTheUnit()
        {
            var unit = Unit(JalbetorDevice.RA360);
            var hardware = Connect(JalbetorDevice.RA360);
            var test = hardware.CreateMeasurement<ISimpleAutoTest>();
            test.ExaminerId = 7;
            test.SubjectId = 1003;
            test.Start();
            // Start pushes both ids to the unit, which holds them as unsigned longs, so the
            // expected tuple uses 7UL and 1003UL.
            Assert.Equal((7UL, 1003UL, JalbetorDevice.AutoTestRunning), (unit.ExaminerId, unit.SubjectId, unit.AutoTestState));
            Assert.True(test.Running);
            Assert.Equal(State.Running, test.State);
            // The unit runs one test at a time.
            Assert.Throws<MeasurementRunningException>(() => hardware.CreateMeasurement<ISimpleAutoTest>().Start());

            // The tone is raised on the unit side, and the test expects its arguments to surface
            // on the measurement as level 35, 4000 Hz and the left ear, so the measurement reads
            // back what the unit reports.
            unit.PresentTone(35, 8, 1);
            Assert.Equal((35, 4000, Ear.Left), (test.Level, test.Frequency, test.Side));
            test.Pause();
            Assert.Equal((JalbetorDevice.AutoTestPaused, State.Paused, true), (unit.AutoTestState, test.State, test.IsPaused));
            test.Resume();
            Assert.Equal((JalbetorDevice.AutoTestRunning, State.Running, false), (unit.AutoTestState, test.State, test.IsPaused));
            test.Stop();
            // After Stop, Running is false and both sides are idle, which lets the same
            // measurement be started again below.
            Assert.Equal((JalbetorDevice.AutoTestIdle, State.Idle, false), (unit.AutoTestState, test.State, test.Running));

            // A test the unit completes ends here too, and the unit keeps it as a session.
            test.Start();
            // Each string holds one threshold or a dash per point; completing on the unit ends the
            // measurement without Stop and adds a session to the last patient, whose attributes
            // carry the ids set above as strings.
            unit.CompleteAutoTest("- - 15 - 10 - 20 25 30 35 -", "- - 10 - 10 - 15 20 25 30 -");
            Assert.False(test.Running);
            Assert.Equal(JalbetorDevice.AutoTestIdle, unit.AutoTestState);
            var session = hardware.GetInterface<IPatientList>().Patients.Last().XmlSessions.Single().Session;
            Assert.Equal(("1003", "7"), ((string)session.Attribute("SubjectId"), (string)session.Attribute("ExaminerId")));
        }

        [Fact]
        public void SessionList_ListsTheUnitsSessions_WithTheirThresholds_AndDeletesOne()
        {
            var sessions = Connect(JalbetorDevice.RA360).GetInterface<IPatientList>();
            var patients = sessions.Patients.ToArray();
            Assert.Equal(new[] { "1001", "1002" }, patients.Select(patient => (string)patient.XmlSessions.Single().Session.Attribute("SubjectId")));
            // Every listed patient carries the same UniqueId, so entries are told apart by the
            // session's SubjectId rather than by that id.
            Assert.All(patients, patient => Assert.Equal(Constants.MonitorGuid, patient.UniqueId));
            var session = patients[0].XmlSessions.Single().Session;
            Assert.Equal(new DateTime(2024, 4, 2, 9, 15, 0), (DateTime)session.Attribute("Date"));
            // The expected string lists one value per point, space-separated, so the six right-ear
            // IntensityUT values line up with the six frequencies 500 to 6000 Hz checked on the
            // next line.
            Assert.Equal("25 20 30 40 45 50", Values(session, "Test/Measured/Tone[Earside='Right']/TonePoint/IntensityUT"));
            Assert.Equal("500 1000 2000 3000 4000 6000", Values(session, "Test/Measured/Tone[Earside='Left']/TonePoint/Frequency"));

            // Removing the first patient leaves only 1002 when Patients is read again, so the
            // removal reaches the list the unit serves.
            sessions.Remove(patients[0]);
            Assert.Equal(new[] { "1002" }, sessions.Patients.Select(patient => (string)patient.XmlSessions.Single().Session.Attribute("SubjectId")));
        }
    }
}
