// Stand-in for the maker's ZALNERO.Common.StandardCommunication.Tools.MultiCommunication (library not in this
// repository): one channel over several channels (e.g. one per USB product id). FindDevices lists the devices of
// all of them, and Connect picks the channel that holds the serial; the other members go to that channel.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZALNERO.Common.StandardCommunication.Tools
{
    /// <summary>
    /// Asked whether a command that the device sent unasked (an event) is accepted.
    /// </summary>
    public delegate bool UnknownEventDelegate(ushort command, ref Parameters parameters, Stream data, int dataLength);

    public class MultiCommunication : IStandardCommunication
    {
        private readonly IStandardCommunication[] channels;
        private IStandardCommunication current;

        public MultiCommunication(params IStandardCommunication[] channels)
        {
            this.channels = channels;
        }

        /// <summary>
        /// Decides on the commands a device sends unasked, on every channel.
        /// </summary>
        public UnknownEventDelegate UnknownEvent
        {
            get => channels.Select(c => c.UnknownEvent).FirstOrDefault();
            set => channels.ToList().ForEach(c => c.UnknownEvent = value);
        }

        public event Action ConnectionLost
        {
            add => channels.ToList().ForEach(c => c.ConnectionLost += value);
            remove => channels.ToList().ForEach(c => c.ConnectionLost -= value);
        }

        public long Serial => current?.Serial ?? 0;

        public bool Connected => current != null && current.Connected;

        public int DataOutSize => Channel.DataOutSize;

        public int DataInSize => Channel.DataInSize;

        public IList<long> FindDevices()
        {
            return channels.SelectMany(c => c.FindDevices()).ToList();
        }

        /// <summary>
        /// Connects through the first channel that has a device with this serial.
        /// </summary>
        public bool Connect(long serial)
        {
            Disconnect();
            current = channels.FirstOrDefault(c => c.Connect(serial));
            return current != null;
        }

        public void Disconnect()
        {
            current?.Disconnect();
            current = null;
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            Channel.SendCommand(command, ref parameters);
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream data, int length)
        {
            Channel.SendCommand(command, ref parameters, data, length);
        }

        private IStandardCommunication Channel
        {
            get
            {
                if (current == null)
                    throw new IOException("No device is connected.");
                return current;
            }
        }
    }
}
