/*
 * Holds a fixed set of device identity values given once to the constructor. Every setter throws
 * NotSupportedException, and SupportedChanges reports None, so a caller that checks
 * SupportedChanges learns that none of these values can be written.
 */
using System;

namespace ZALNERO.Common.CodeDownloader
{
    class HardwareInformation : IHardwareInformation
    {
        private readonly string manufacturer;
        private readonly string product;
        private readonly long serial;
        private readonly ushort pid;
        private readonly Version hardwareVersion;

        /// <summary>
        /// Values are stored as given and not checked, so a null string or a null version comes
        /// back unchanged from its getter.
        /// </summary>
        public HardwareInformation(string manufacturer, string product, long serial, ushort pid,
            Version hardwareVersion)
        {
            this.manufacturer = manufacturer;
            this.product = product;
            this.serial = serial;
            this.pid = pid;
            this.hardwareVersion = hardwareVersion;
        }

        public HardwareInformationTypes SupportedChanges
        {
            get { return HardwareInformationTypes.None; }
        }

        public string Manufacturer
        {
            get { return this.manufacturer; }
            set { throw new NotSupportedException(); }
        }

        public string Product
        {
            get { return this.product; }
            set { throw new NotSupportedException(); }
        }

        public long Serial
        {
            get { return this.serial; }
            set { throw new NotSupportedException(); }
        }

        public ushort PID
        {
            get { return this.pid; }
            set { throw new NotSupportedException(); }
        }

        public Version HardwareVersion
        {
            get { return this.hardwareVersion; }
            set { throw new NotSupportedException(); }
        }
    }

}
