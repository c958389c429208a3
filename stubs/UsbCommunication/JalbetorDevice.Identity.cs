// Part of the simulated Jalbetor units (see JalbetorDevice.cs): what the unit tells about itself (firmware build
// date and version, hardware version, device serial number) and its licences, of which it holds none.
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort GetVersion = 2048, GetSerialNumber = 2059, SetSerialNumber = 1035, IsLicensed = 2055, IsFunctionLicensed = 2056;
        private const int SerialNumberLength = 28;

        /// <summary>The firmware's build date as the firmware writes it ("Mmm dd yyyy hh:mm:ss").</summary>
        public string FirmwareDate { get; set; }

        /// <summary>The firmware version, "M.mm".</summary>
        public string FirmwareVersion { get; set; }

        public byte HardwareVersion { get; set; }

        /// <summary>The serial number kept in the unit (not its USB serial).</summary>
        public string SerialNumber { get; private set; }

        [Load]
        private void LoadIdentity()
        {
            FirmwareDate = Value("Date");
            FirmwareVersion = Value("Version");
            HardwareVersion = byte.Parse(Value("Hardware"));
            SerialNumber = Value("SerialNumber", "");
        }

        /// <summary>The build date (20 characters), a space, the version (4 characters), 'Z' and the hardware
        /// version.</summary>
        [Command(GetVersion)]
        private void OnGetVersion(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(Encoding.ASCII.GetBytes(FirmwareDate.PadRight(20).Substring(0, 20) + " " + FirmwareVersion.PadRight(4).Substring(0, 4) + "Z"));
            parameters.Write(HardwareVersion);
        }

        [Command(GetSerialNumber)]
        private void OnGetSerialNumber(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(Encoding.ASCII.GetBytes(SerialNumber.PadRight(SerialNumberLength, '\0')));
        }

        [Command(SetSerialNumber)]
        private void OnSetSerialNumber(ref Parameters parameters, byte[] data)
        {
            SerialNumber = Encoding.ASCII.GetString(parameters.Parameters8.Take(SerialNumberLength).ToArray()).TrimEnd('\0');
            parameters.Clear();
        }

        /// <summary>No licence: the answer is 0.</summary>
        [Command(IsLicensed)]
        [Command(IsFunctionLicensed)]
        private void OnIsLicensed(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write((short)0);
        }
    }
}
