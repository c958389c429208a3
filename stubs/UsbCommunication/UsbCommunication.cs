// Stand-in for the maker's ZALNERO.Common.UsbCommunication.UsbCommunication (library not in this repository).
// No device is attached here: it talks to the simulated devices of SimulatedDevice for its product id.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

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

        public IList<long> FindDevices()
        {
            return SimulatedDevice.Find(productId).Select(d => d.Serial).ToList();
        }

        public bool Connect(long serial)
        {
            device = SimulatedDevice.Find(productId).FirstOrDefault(d => d.Serial == serial);
            deviceStarts = device?.Starts ?? 0;
            return device != null;
        }

        public void Disconnect()
        {
            device = null;
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            SendCommand(command, ref parameters, null, 0);
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream data, int length)
        {
            if (!Connected)
                throw new IOException("The device is not connected.");
            var bytes = new byte[length];
            if (length > 0 && data.Read(bytes, 0, length) != length)
                throw new EndOfStreamException();
            parameters.ResetPosition();
            device.Handle(command, ref parameters, bytes);
        }
    }
}
