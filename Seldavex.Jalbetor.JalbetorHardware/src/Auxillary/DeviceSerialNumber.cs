/*
 * Keeps a cached copy of the device serial number. It refreshes the copy from the device on every
 * connection and after every write, so SerialNumber is null until the first connection.
 */
using System.Linq;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;
using Seldavex.Jalbetor.JalbetorHardware.Communication;


namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// <see cref="IDeviceSerialNumber"/>
    /// </summary>
    internal class DeviceSerialNumber : IDeviceSerialNumber
    {
        readonly CommunicationHelper communicationHelper;

        public DeviceSerialNumber(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
            communicationHelper.ConnectionEstablished += UpdateSerial;
        }

        void UpdateSerial()
        {
            var parameters = communicationHelper.SendCommand(Command.GetSerialNumber);
            // The reply bytes are widened to chars, capped at 28 and stripped of NUL padding at
            // both ends.
            SerialNumber = new string(parameters.Parameters8.Select(b => (char)b).Take(28).ToArray()).Trim('\0');
        }

        public string SerialNumber { get; private set; }

        public void SetSerialNumber(string serialNumber)
        {
            // Input longer than 28 characters is cut to 28 before sending, and null input throws
            // here.
            SerialNumber = new string(serialNumber.Take(28).ToArray());

            var parameters = new Parameters();

            foreach (var c in SerialNumber)
                parameters.Write<byte>(c);

            communicationHelper.SendCommand(Command.SetSerialNumber, parameters);

            // Reading back makes SerialNumber hold what the device actually stored, not the string
            // that was passed in.
            UpdateSerial();
        }
    }
}
