/*
 * Runs an automatic test on the connected device. Start checks the device's auto-test state, stops
 * a test left paused or waiting, registers receivers for the OSHA test-state and analog-update
 * events, sends the client, examiner and subject ids, and starts the test. The receivers update
 * State, LastError, Level, Frequency and Side. A State change to a paused or waiting state sets
 * IsPaused, and a change to Idle or DataCollected calls Stop. Stop sends the stop command while
 * connected and removes both receivers. Pause and Resume act only while the test is running and in
 * the opposite paused state.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Seldavex.Common.HardwareTools.Extentions;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer.DataExchange;
using ZALNERO.Common.GeneralHardware.Audiometer.RemoteControl;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.RemoteControl
{
    internal sealed class SimpleAutoTest : ISimpleAutoTest, INotifyPropertyChanged, IMeasurement
    {
        private const short DummyInt16 = 0;

        private readonly CommunicationHelper communicationHelper;

        private bool running;
        private State state;
        private Side side;
        private int level;
        private int frequency;
        private bool isPaused;
        private Error lastError;

        /// <summary>
        /// Lookup for the frequency byte of an analog update. The byte is an index into this table,
        /// so 2 gives 500, and both 0 and 4 give 1000.
        /// </summary>
        public readonly int[] Frequencies = { 1000, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public event EndMeasurementDelegate EndMeasurement = a => { };
        public ulong SubjectId { get; set; } = 1;
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public SimpleAutoTest(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
            // Routes each change of State to OnStateChanged, so device state events drive IsPaused
            // and Stop.
            this.Subscribe(() => State, OnStateChanged, true);
        }

        public int MeasurementId => 0x10003;
        public Type GetInterfaceType => typeof(ISimpleAutoTest);

        /// <summary>
        /// Reports every feature name as unsupported.
        /// </summary>
        public bool GetFeatureSupported(string name)
        {
            return false;
        }

        public bool Running
        {
            get => running;
            private set
            {
                if (value == running)
                    return;
                running = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// CheckState throws MeasurementRunningException for a device state outside its allowed
        /// list, before anything is sent. The receivers are set before StartAutoTest goes out, so
        /// events from the started test are handled. LastError is reset for the new run.
        /// </summary>
        public void Start()
        {
            State currentState = communicationHelper.SendCommand<State>(Command.GetAutoTestState);
            CheckState(currentState);
            StopIfPaused(currentState);
            communicationHelper.SetEventReceiver(Event.OshaTestState, OnOshaTestState);
            communicationHelper.SetEventReceiver(Event.UpdateAnalog, OnUpdateAnalog);
            communicationHelper.SendCommand(Command.ClearCurrentClient);
            communicationHelper.SendCommand(Command.SetCurrentExaminerId, DummyInt16, ExaminerId, (byte)1);
            communicationHelper.SendCommand(Command.SetCurrentSubjectId, DummyInt16, SubjectId);
            communicationHelper.SendCommand(Command.StartAutoTest);
            LastError = Error.NoError;
            Running = true;
            IsPaused = false;
        }

        /// <summary>
        /// Running is cleared first, so any repeated call returns at once without sending
        /// StopAutoTest again.
        /// </summary>
        public void Stop()
        {
            if (!Running)
                return;
            Running = false;
            IsPaused = false;
            // StopAutoTest goes out only while connected, but the receivers are removed either way.
            if (communicationHelper.IsConnected)
            {
                communicationHelper.SendCommand(Command.StopAutoTest);
            }

            communicationHelper.RemoveEventReceiver(Event.OshaTestState);
            communicationHelper.RemoveEventReceiver(Event.UpdateAnalog);
        }

        /// <summary>
        /// Sends PauseAutoTest only while the test is running and not already paused.
        /// </summary>
        public void Pause()
        {
            if (!Running || IsPaused)
                return;
            communicationHelper.SendCommand(Command.PauseAutoTest);
            IsPaused = true;
        }

        /// <summary>
        /// Sends StartAutoTest, the same command Start uses, and acts only while the test is
        /// running and paused.
        /// </summary>
        public void Resume()
        {
            if (!Running || !IsPaused)
                return;
            communicationHelper.SendCommand(Command.StartAutoTest);
            IsPaused = false;
        }

        public bool IsPaused
        {
            get => isPaused;
            private set
            {
                if (value == isPaused)
                    return;
                isPaused = value;
                OnPropertyChanged();
            }
        }

        public int Frequency
        {
            get => frequency;
            private set
            {
                if (value == frequency)
                    return;
                frequency = value;
                OnPropertyChanged();
            }
        }

        public int Level
        {
            get => level;
            private set
            {
                if (value == level)
                    return;
                level = value;
                OnPropertyChanged();
            }
        }

        public Side Side
        {
            get => side;
            private set
            {
                if (value == side)
                    return;
                side = value;
                OnPropertyChanged();
            }
        }


        public Error LastError
        {
            get => lastError;
            set
            {
                if (value == lastError)
                    return;
                lastError = value;
                OnPropertyChanged();
            }
        }

        public State State
        {
            get => state;
            private set
            {
                if (value == state)
                    return;
                state = value;
                OnPropertyChanged();
            }
        }

        public ulong ExaminerId { get; set; }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Start is allowed only in the listed idle, finished, cancelled, paused or waiting states.
        /// Any other state raises MeasurementRunningException.
        /// </summary>
        private static void CheckState(State currentState)
        {
            switch (currentState)
            {
                case State.Idle:
                case State.ProcessFinished:
                case State.Request:
                case State.DataCollected:
                case State.LanguageChanged:
                case State.Cancelled:
                case State.Paused:
                case State.WaitPressTone:
                case State.WaitPressToneForPreTest:
                    return;
                default:
                    throw new MeasurementRunningException();
            }
        }

        /// <summary>
        /// A test left paused or waiting for a tone press is stopped before the new one starts.
        /// CheckState has already accepted these states.
        /// </summary>
        private void StopIfPaused(State currentState)
        {
            switch (currentState)
            {
                case State.Paused:
                case State.WaitPressTone:
                case State.WaitPressToneForPreTest:
                    communicationHelper.SendCommand(Command.StopAutoTest);
                    break;
            }
        }

        /// <summary>
        /// Only the paused and waiting states, Idle and DataCollected have an effect here. Other
        /// states leave IsPaused and Running as they are.
        /// </summary>
        private void OnStateChanged(State newState)
        {
            switch (newState)
            {
                case State.Paused:
                case State.WaitPressTone:
                case State.WaitPressToneForPreTest:
                    IsPaused = true;
                    break;
                case State.Idle:
                case State.DataCollected:
                    Stop();
                    break;
            }
        }

        /// <summary>
        /// Fields are read in the device's fixed order, and unused ones are still read to move past
        /// them. Level is a signed 16-bit value, and the frequency byte indexes Frequencies. A side
        /// byte of 0 means Right, and any other value means Left.
        /// </summary>
        private void OnUpdateAnalog(Parameters parameters)
        {
            parameters.ReadByte(); //IsMinimumTest
            parameters.ReadByte(); //dummy
            Level = parameters.ReadInt16();
            parameters.ReadUInt16(); //dummy
            Frequency = Frequencies[parameters.ReadByte()];
            parameters.ReadByte(); //SoundType
            Side = parameters.ReadByte() == 0 ? Side.Right : Side.Left;
            parameters.ReadByte(); //Hf
            parameters.ReadByte(); //Steepness
            parameters.ReadByte(); //Continuous
            parameters.ReadUInt16(); //CriticalBandWith
            parameters.ReadUInt16(); //CriticalBandCentreFrequency
            parameters.ReadByte(); //CalculateCorrection with BckWith
            parameters.ReadByte(); //CalculateCorrection with IsCriticalBand
            parameters.ReadByte(); //CalculateCorrection with DoEn300_Correction
            parameters.ReadByte(); //CalculateCorrection with IsCriticalBandPreferred
        }

        /// <summary>
        /// Reads the new State and then an Error. LastError takes the error only when IsError
        /// reports one, and NoError otherwise. Setting State can call Stop through OnStateChanged.
        /// </summary>
        private void OnOshaTestState(Parameters parameters)
        {
            State = parameters.Read<State>();
            Error error = parameters.Read<Error>();
            LastError = error.IsError() ? error : Error.NoError;
        }
    }
}
