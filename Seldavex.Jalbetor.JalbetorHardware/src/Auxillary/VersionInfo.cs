/*
 * Reads the device's version record on each new connection and derives the hardware and firmware
 * versions from it. It also publishes the firmware version to HardwareFeatures. The record holds a
 * 20-character date text, one ignored byte, a 4-character version text, and a marker byte that
 * decides where the hardware version comes from. No additional versions are offered.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    internal class VersionInfo : IVersionInfo
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly HardwareFeatures hardwareFeatures;

        public VersionInfo(CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures)
        {
            this.communicationHelper = communicationHelper;
            this.hardwareFeatures = hardwareFeatures;
            communicationHelper.ConnectionEstablished += Load;
        }

        #region IVersionInfo Members

        public Version HardwareVersion { get; private set; }
        public Version FirmwareVersion { get; private set; }

        public IEnumerable<string> AdditionalVersions
        {
            get { return Enumerable.Empty<string>(); }
        }

        public Version ReadAdditionalVersion(string name)
        {
            return null;
        }

        #endregion IVersionInfo Members

        internal void Load()
        {
            var parameters = communicationHelper.SendCommand(Command.GetVersion);
            // Each read advances through the record, so the reads must stay in this order.
            var dateString = ReadString(ref parameters, 20);
            parameters.ReadByte();
            var versionString = ReadString(ref parameters, 4);
            Version firmwareVersion;
            try
            {
                // A four-character text such as "2.05" gives major 2 and minor 5; an
                // ArgumentOutOfRangeException falls back to 0.0.
                firmwareVersion = new Version(versionString);
            }
            catch (ArgumentOutOfRangeException)
            {
                firmwareVersion = new Version(0, 0);
            }
            // When the marker byte is 'Z', the next byte is the hardware major version; otherwise
            // the firmware major version is reused.
            HardwareVersion = parameters.ReadByte() == 'Z' ? new Version(parameters.ReadByte(), 0) : new Version(firmwareVersion.Major, 0);
            DateTime date;
            // A date that parses with the invariant culture is folded into the firmware version by
            // VersionHelper. Otherwise the date is dropped and the version is major.minor.0.0.
            FirmwareVersion = DateTime.TryParse(dateString, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AssumeLocal, out date) ? VersionHelper.GetVersionFromFirmware(firmwareVersion.Major, firmwareVersion.Minor, date) : new Version(firmwareVersion.Major, firmwareVersion.Minor, 0, 0);
            hardwareFeatures.Version = FirmwareVersion;
        }

        private static string ReadString(ref Parameters parameters, int length)
        {
            // Reads exactly length bytes and decodes them as ASCII without trimming, so any
            // padding bytes stay in the string.
            var buffer = new byte[length];
            for (var i = 0; i < buffer.Length; i++)
            {
                buffer[i] = parameters.ReadByte();
            }
            return Encoding.ASCII.GetString(buffer);
        }
    }
}
