// Stand-in for the maker's ZALNERO.Common.UsbCommunication.UsbCommunication (library not in this repository).
// No device is attached here: it talks to the simulated devices of SimulatedDevice for its product id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.StandardCommunication.Tools;

namespace ZALNERO.Common.UsbCommunication
{
    public class UsbCommunication : IStandardCommunication
    {
        private readonly int productId;
        private SimulatedDevice device;
        private int deviceStarts;

        /// <summary>Opens the channel to the devices of productId. What the flag selects is not known from the
        /// callers; it is not used.</summary>
        public UsbCommunication(int productId, bool flag)
        {
            this.productId = productId;
        }

        public long Serial => device?.Serial ?? 0;

        public bool Connected => device != null && device.Present && device.Starts == deviceStarts;

        public int DataOutSize => 64;

        public int DataInSize => 64;

        /// <summary>The USB descriptor strings of the connected device.</summary>
        public ProductInformation ProductInformation => new ProductInformation(device?.Product);

        public UnknownEventDelegate UnknownEvent { get; set; }

        public event Action ConnectionLost = () => { };

        public IList<long> FindDevices()
        {
            return SimulatedDevice.Find(productId).Select(d => d.Serial).ToList();
        }

        public bool Connect(long serial)
        {
            Disconnect();
            device = SimulatedDevice.Find(productId).FirstOrDefault(d => d.Serial == serial);
            deviceStarts = device?.Starts ?? 0;
            if (device != null)
            {
                device.EventRaised += OnEvent;
                device.Restarted += OnRestarted;
            }
            return device != null;
        }

        public void Disconnect()
        {
            if (device != null)
            {
                device.EventRaised -= OnEvent;
                device.Restarted -= OnRestarted;
            }
            device = null;
        }

        /// <summary>Sends the command (with the parameter bytes given, none for null) and closes the channel without
        /// waiting for a reply: the device restarts on it.</summary>
        public void DisconnectWithReset(ushort command, byte[] parameterBytes)
        {
            var target = device;
            Disconnect();
            if (target == null || !target.Present)
                return;
            var parameters = new Parameters();
            if (parameterBytes != null)
                parameters.Write(parameterBytes);
            target.Handle(command, ref parameters, new byte[0]);
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            SendCommand(command, ref parameters, null, 0);
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream data, int length)
        {
            if (!Connected)
                throw new IOException("The device is not connected.");
            parameters.ResetPosition();
            if ((command & 0x4000) != 0 && data != null)
            {
                var reply = device.Read(command, ref parameters);
                data.Write(reply, 0, reply.Length);
                return;
            }
            var bytes = new byte[length];
            if (length > 0 && data.Read(bytes, 0, length) != length)
                throw new EndOfStreamException();
            device.Handle(command, ref parameters, bytes);
        }

        private void OnEvent(ushort code, Parameters parameters, byte[] data)
        {
            UnknownEvent?.Invoke(code, ref parameters, new MemoryStream(data), data.Length);
        }

        private void OnRestarted()
        {
            Disconnect();
            ConnectionLost();
        }
    }

    /// <summary>The USB descriptor strings of a device.</summary>
    public class ProductInformation
    {
        public ProductInformation(string product)
        {
            Product = product;
        }

        /// <summary>The product name; null when no device is connected.</summary>
        public string Product { get; }
    }
}
