// Stand-in for the maker's ZALNERO.Common.StandardCommunication.Tools.VoidCommunication (library not in this
// repository): a channel with no devices, used when the USB layer cannot be loaded.
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALNERO.Common.StandardCommunication.Tools
{
    public class VoidCommunication : IStandardCommunication
    {
        public long Serial => 0;

        public bool Connected => false;

        public int DataOutSize => 0;

        public int DataInSize => 0;

        public UnknownEventDelegate UnknownEvent { get; set; }

        public event Action ConnectionLost { add { } remove { } }

        public IList<long> FindDevices()
        {
            return new List<long>();
        }

        public bool Connect(long serial)
        {
            return false;
        }

        public void Disconnect()
        {
        }

        public void SendCommand(ushort command, ref Parameters parameters)
        {
            throw new IOException("No device is connected.");
        }

        public void SendCommand(ushort command, ref Parameters parameters, Stream data, int length)
        {
            throw new IOException("No device is connected.");
        }
    }
}
