// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the settings the PC reads and writes: PC control
// mode, test standard, clock, reset index (Pilot) and backlight (RA360).
using System;
using System.Globalization;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort SetPcControlled = 1284, GetStandard = 2051, SetStandard = 1027, GetDateTime = 2052, SetDateTime = 1028,
            GetResetIndex = 1030, SetResetIndex = 1029, SetBacklight = 1042;

        private TimeSpan clockOffset;

        /// <summary>The PC control mode code the PC set last (0, none, after a start).</summary>
        public byte PcControlMode { get; private set; }

        /// <summary>Tone standard, speech standard, calibration method.</summary>
        public byte[] Standard { get; private set; }

        public int ResetIndex { get; private set; }

        public int Backlight { get; private set; }

        /// <summary>The unit's clock.</summary>
        public DateTime Clock => DateTime.Now + clockOffset;

        [Load]
        private void LoadSettings()
        {
            Standard = Value("Standard", "0,0,0").Split(',').Select(byte.Parse).ToArray();
            clockOffset = DateTime.ParseExact(Value("Clock"), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) - DateTime.Now;
            ResetIndex = int.Parse(Value("ResetIndex", "0"));
            Backlight = int.Parse(Value("Backlight", "100"));
        }

        [Start]
        private void StartSettings() => PcControlMode = 0;

        [Command(SetPcControlled)]
        private void OnSetPcControlled(ref Parameters parameters, byte[] data)
        {
            PcControlMode = parameters.ReadByte();
            parameters.Clear();
        }

        [Command(GetStandard)]
        private void OnGetStandard(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(Standard);
        }

        [Command(SetStandard)]
        private void OnSetStandard(ref Parameters parameters, byte[] data)
        {
            Standard = parameters.Parameters8.Take(3).ToArray();
            parameters.Clear();
        }

        /// <summary>Year from 2000, month, day, hour, minute, second.</summary>
        [Command(GetDateTime)]
        private void OnGetDateTime(ref Parameters parameters, byte[] data)
        {
            var now = Clock;
            parameters.Clear();
            parameters.Write(new[] { (byte)(now.Year - 2000), (byte)now.Month, (byte)now.Day, (byte)now.Hour, (byte)now.Minute, (byte)now.Second });
        }

        [Command(SetDateTime)]
        private void OnSetDateTime(ref Parameters parameters, byte[] data)
        {
            var b = parameters.Parameters8;
            clockOffset = new DateTime(2000 + b[0], b[1], b[2], b[3], b[4], b[5]) - DateTime.Now;
            parameters.Clear();
        }

        [Command(GetResetIndex)]
        private void OnGetResetIndex(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(ResetIndex);
        }

        [Command(SetResetIndex)]
        private void OnSetResetIndex(ref Parameters parameters, byte[] data)
        {
            ResetIndex = parameters.ReadByte();
            parameters.Clear();
        }

        /// <summary>On the RA360 code 1042 sets the backlight (the AD528 changes directory with it).</summary>
        [Command(SetBacklight, RA360)]
        private void OnSetBacklight(ref Parameters parameters, byte[] data)
        {
            Backlight = parameters.ReadByte();
            parameters.Clear();
        }
    }
}
