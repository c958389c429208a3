// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the RA360's automatic test. The PC sets the examiner
// and subject and starts, pauses and stops it; the unit reports each change of its state (OshaTestState: state,
// error) and the tone it presents (UpdateAnalog). What happens at the unit during a test (a tone presented, the
// test completed) is done through PresentTone and CompleteAutoTest.
using System;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ClearCurrentClient = 2304, SetCurrentExaminerId = 2384, SetCurrentSubjectId = 2400, StartAutoTest = 2416,
            PauseAutoTest = 2417, StopAutoTest = 2418, GetAutoTestState = 2432, UpdateAnalogEvent = 0x2502, OshaTestStateEvent = 0x2550;

        /// <summary>The states of the automatic test (codes).</summary>
        public const byte AutoTestIdle = 0, AutoTestRunning = 2, AutoTestPaused = 3, AutoTestDataCollected = 6;

        public byte AutoTestState { get; private set; }

        public ulong ExaminerId { get; private set; }

        public ulong SubjectId { get; private set; }

        [Start]
        private void StartAutoTestState() => AutoTestState = AutoTestIdle;

        [Command(GetAutoTestState, RA360)]
        private void OnGetAutoTestState(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(AutoTestState);
        }

        [Command(ClearCurrentClient, RA360)]
        private void OnClearCurrentClient(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            ExaminerId = SubjectId = 0;
        }

        /// <summary>A 16-bit 0, the id (UInt64), a byte.</summary>
        [Command(SetCurrentExaminerId, RA360)]
        private void OnSetCurrentExaminerId(ref Parameters parameters, byte[] data)
        {
            parameters.ReadInt16();
            ExaminerId = parameters.ReadUInt64();
            parameters.Clear();
        }

        /// <summary>A 16-bit 0, the id (UInt64).</summary>
        [Command(SetCurrentSubjectId, RA360)]
        private void OnSetCurrentSubjectId(ref Parameters parameters, byte[] data)
        {
            parameters.ReadInt16();
            SubjectId = parameters.ReadUInt64();
            parameters.Clear();
        }

        /// <summary>Starts the test, or goes on with a paused one.</summary>
        [Command(StartAutoTest, RA360)]
        private void OnStartAutoTest(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            ChangeAutoTestState(AutoTestRunning);
        }

        [Command(PauseAutoTest, RA360)]
        private void OnPauseAutoTest(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            if (AutoTestState == AutoTestRunning)
                ChangeAutoTestState(AutoTestPaused);
        }

        [Command(StopAutoTest, RA360)]
        private void OnStopAutoTest(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            ChangeAutoTestState(AutoTestIdle);
        }

        /// <summary>The running test presents a tone: its level (dB HL), frequency index (0 and 4: 1000 Hz, 1 .. 10:
        /// 250 .. 8000 Hz) and side (0 right, 1 left).</summary>
        public void PresentTone(short level, byte frequencyIndex, byte side)
        {
            var parameters = new Parameters();
            parameters.Write(new byte[] { 0, 0 });
            parameters.Write(level);
            parameters.Write((ushort)0);
            parameters.Write(new byte[] { frequencyIndex, 0, side, 0, 0, 1 });
            parameters.Write((ushort)0);
            parameters.Write((ushort)0);
            parameters.Write(new byte[4]);
            SendEvent(UpdateAnalogEvent, parameters);
        }

        /// <summary>The running test ends with these thresholds (as in the data file's sessions): the unit stores
        /// them as a session of the current subject and examiner in the next slot.</summary>
        public void CompleteAutoTest(string right, string left)
        {
            StoreSession((short)(sessions.Keys.DefaultIfEmpty().Max() + 1), Clock, SubjectId, ExaminerId, right, left);
            ChangeAutoTestState(AutoTestDataCollected);
        }

        private void ChangeAutoTestState(byte state)
        {
            AutoTestState = state;
            var parameters = new Parameters();
            parameters.Write(state);
            parameters.Write((byte)0);
            SendEvent(OshaTestStateEvent, parameters);
        }
    }
}
