// Stand-in for the maker's ZALNERO.Common.StandardCommunication.IStandardCommunication (library not in this
// repository): a command channel to one device at a time, chosen by serial number.
using System;
using System.Collections.Generic;
using System.IO;
using ZALNERO.Common.StandardCommunication.Tools;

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

        /// <summary>Largest data block one reply carries from the device.</summary>
        int DataInSize { get; }

        /// <summary>Called with each command the device sends unasked (an event); returns whether it was taken.</summary>
        UnknownEventDelegate UnknownEvent { get; set; }

        /// <summary>Raised when the connected device goes away (unplugged or restarted) without a Disconnect.</summary>
        event Action ConnectionLost;

        /// <summary>Serials of the devices present now.</summary>
        IList<long> FindDevices();

        bool Connect(long serial);

        void Disconnect();

        /// <summary>Sends the command with the request in parameters; the reply replaces it.</summary>
        void SendCommand(ushort command, ref Parameters parameters);

        /// <summary>As above, with length bytes of data read from data (its position moves on by length). A command
        /// whose reply carries a data block (bit 0x4000 set: a read) writes the reply's data to data instead.</summary>
        void SendCommand(ushort command, ref Parameters parameters, Stream data, int length);
    }
}
