// Stand-in for the maker's ZALNERO.Common.StandardCommunication.IStandardCommunication (library not in this
// repository): a command channel to one device at a time, chosen by serial number.
using System.Collections.Generic;
using System.IO;

namespace ZALNERO.Common.StandardCommunication
{
    public interface IStandardCommunication
    {
        /// <summary>Serial of the connected device; 0 when none is connected.</summary>
        long Serial { get; }

        /// <summary>True while the device of the last Connect is there and has not restarted.</summary>
        bool Connected { get; }

        /// <summary>Largest data block one command carries to the device.</summary>
        int DataOutSize { get; }

        /// <summary>Serials of the devices present now.</summary>
        IList<long> FindDevices();

        bool Connect(long serial);

        void Disconnect();

        /// <summary>Sends the command with the request in parameters; the reply replaces it.</summary>
        void SendCommand(ushort command, ref Parameters parameters);

        /// <summary>As above, with length bytes of data read from data (its position moves on by length).</summary>
        void SendCommand(ushort command, ref Parameters parameters, Stream data, int length);
    }
}
