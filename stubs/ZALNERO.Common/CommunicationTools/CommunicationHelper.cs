// Stand-in for the maker's ZALNERO.Common.CommunicationTools.CommunicationHelper (library not in this
// repository): sends commands named by an enum over an IStandardCommunication, packing the arguments, hands the
// device's events (command codes with EventBit set) to the receivers set for them, and tells its listeners when
// a connection is made, closed or lost.
using System;
using System.Collections.Concurrent;
using System.IO;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.CommunicationTools
{
    public class CommunicationHelper
    {
        /// <summary>Receives one event of the device: its code, its parameters and its data block.</summary>
        public delegate void Handler(ushort command, Parameters parameters, Stream data, int dataLength);

        private readonly ConcurrentDictionary<ushort, Handler> receivers = new ConcurrentDictionary<ushort, Handler>();
        private IStandardCommunication communication;

        /// <summary>Raised after a connection is made and the device identified (NotifyConnected).</summary>
        public event Action ConnectionEstablished = () => { };

        /// <summary>Raised by Disconnect while the device can still be talked to.</summary>
        public event Action Disconnecting = () => { };

        /// <summary>Raised once the connection is closed, by Disconnect or because the device went away.</summary>
        public event Action Disconnected = () => { };

        /// <summary>Raised when the device goes away without a Disconnect.</summary>
        public event Action ConnectionLost = () => { };

        /// <summary>The last step of Disconnect before the channel is closed (one action; setting it replaces it).</summary>
        public Action FinalDisconnecting { private get; set; }

        /// <summary>Sees each command and event as a line of text (the trace logger).</summary>
        internal Action<string> Trace { get; set; }

        /// <summary>The bit that marks a command code the device sends as an event.</summary>
        public int EventBit { get; set; } = 0x2000;

        public IStandardCommunication Communication
        {
            get => communication;
            set
            {
                if (communication != null)
                {
                    communication.UnknownEvent = null;
                    communication.ConnectionLost -= OnConnectionLost;
                }
                communication = value;
                if (communication != null)
                {
                    communication.UnknownEvent = OnEvent;
                    communication.ConnectionLost += OnConnectionLost;
                }
            }
        }

        public bool IsConnected => Communication != null && Communication.Connected;

        /// <summary>The channel as a T, or null when it is another kind of channel.</summary>
        public T GetInternalCommunication<T>() where T : class => Communication as T;

        public void NotifyConnected() => ConnectionEstablished();

        /// <summary>Lets the listeners finish with the device, then closes the channel.</summary>
        public void Disconnect()
        {
            if (IsConnected)
            {
                Disconnecting();
                FinalDisconnecting?.Invoke();
            }
            Communication?.Disconnect();
            Disconnected();
        }

        /// <summary>Calls receiver for each event with this code (replacing an earlier receiver of it).</summary>
        public void SetEventReceiver(Enum eventCode, Handler receiver) => receivers[Convert.ToUInt16(eventCode)] = receiver;

        public void SetEventReceiver(Enum eventCode, Action<Parameters> receiver) =>
            SetEventReceiver(eventCode, (command, parameters, data, length) => receiver(parameters));

        public void RemoveEventReceiver(Enum eventCode) => receivers.TryRemove(Convert.ToUInt16(eventCode), out _);

        /// <summary>Packs each argument at its own size (an enum at the size of its underlying type) and
        /// returns the reply.</summary>
        public Parameters SendCommand(Enum command, params object[] args)
        {
            var parameters = Pack(args);
            return SendCommand(command, ref parameters);
        }

        /// <summary>Sends a prepared parameter block and returns the reply.</summary>
        public Parameters SendCommand(Enum command, Parameters parameters) => SendCommand(command, ref parameters);

        /// <summary>Sends the block in parameters; the reply replaces it.</summary>
        public Parameters SendCommand(Enum command, ref Parameters parameters)
        {
            Send(command, ref parameters, null, 0);
            return parameters;
        }

        /// <summary>Returns the reply read as a T from its start.</summary>
        public T SendCommand<T>(Enum command, params object[] args) => SendCommand(command, args).Read<T>();

        /// <summary>Sends every argument as a 16-bit integer (a double rounded, a bool as 0 or 1).</summary>
        public Parameters SendCommand16Bit(Enum command, params object[] args)
        {
            var parameters = new Parameters();
            parameters.WriteInt16Values(args);
            return SendCommand(command, ref parameters);
        }

        public Parameters SendCommand16BitWithResponse(Enum command, params object[] args) => SendCommand16Bit(command, args);

        /// <summary>Sends a read command (0x4nnn) and returns the data block of the reply.</summary>
        public byte[] SendCommandGetData(Enum command, params object[] args)
        {
            var parameters = Pack(args);
            return SendCommandGetData(command, ref parameters);
        }

        /// <summary>As above; the reply's parameters replace parameters.</summary>
        public byte[] SendCommandGetData(Enum command, ref Parameters parameters)
        {
            var data = new MemoryStream();
            Send(command, ref parameters, data, 0);
            return data.ToArray();
        }

        /// <summary>Sends a write command (0x8nnn) with a data block.</summary>
        public Parameters SendCommandSetData(Enum command, byte[] data, params object[] args)
        {
            var parameters = Pack(args);
            Send(command, ref parameters, new MemoryStream(data), data.Length);
            return parameters;
        }

        public T SendCommandSetData<T>(Enum command, byte[] data, params object[] args) =>
            SendCommandSetData(command, data, args).Read<T>();

        public Parameters SendCommandSetData16Bit(Enum command, byte[] data, params object[] args)
        {
            var parameters = new Parameters();
            parameters.WriteInt16Values(args);
            Send(command, ref parameters, new MemoryStream(data), data.Length);
            return parameters;
        }

        /// <summary>Sends size bytes of data with the command; data moves on by size.</summary>
        public void SendCommand(Enum command, out Parameters response, Stream data, int size)
        {
            response = new Parameters();
            Send(command, ref response, data, size);
        }

        /// <summary>Runs a command that may take up to timeout ms. The channels here wait for every reply
        /// without a time limit, so there is no shorter limit to lift.</summary>
        public T SendWithLongTimeout<T>(int timeout, Func<T> send)
        {
            return send();
        }

        private void Send(Enum command, ref Parameters parameters, Stream data, int size)
        {
            var code = Convert.ToUInt16(command);
            Trace?.Invoke($"0x{code:X4} {command} {BitConverter.ToString(parameters.Parameters8)}");
            if (data == null)
                Communication.SendCommand(code, ref parameters);
            else
                Communication.SendCommand(code, ref parameters, data, size);
            parameters.ResetPosition();
        }

        private static Parameters Pack(object[] args)
        {
            var parameters = new Parameters();
            foreach (var arg in args)
                parameters.Add(arg);
            return parameters;
        }

        private bool OnEvent(ushort command, ref Parameters parameters, Stream data, int dataLength)
        {
            if ((command & EventBit) == 0)
                return false;
            Trace?.Invoke($"0x{command:X4} event {BitConverter.ToString(parameters.Parameters8)}");
            if (receivers.TryGetValue(command, out var receiver))
            {
                parameters.ResetPosition();
                receiver(command, parameters, data, dataLength);
            }
            return true;
        }

        private void OnConnectionLost()
        {
            ConnectionLost();
            Disconnected();
        }
    }
}
