// Stand-in for the maker's ZALNERO.Common.CommonTools.VersionTools.VersionHelper (library not in this repository).
// A firmware version packs its build date as .NET's "1.0.*" versions do: Build = days since 2000-01-01,
// Revision = seconds of that day / 2.
using System;

namespace ZALNERO.Common.CommonTools.VersionTools
{
    public static class VersionHelper
    {
        private static readonly DateTime BaseDate = new DateTime(2000, 1, 1);

        public static Version GetVersionFromFirmware(int major, int minor, DateTime date)
        {
            TimeSpan time = date - BaseDate;
            int days = (int)time.TotalDays;
            return new Version(major, minor, days, (int)(time - TimeSpan.FromDays(days)).TotalSeconds / 2);
        }

        public static DateTime GetDatetimeFromVersion(Version version)
        {
            return BaseDate.AddDays(Math.Max(version.Build, 0)).AddSeconds(Math.Max(version.Revision, 0) * 2);
        }

        public static DateTime GetDatetimeFromFirmware(Version version) => GetDatetimeFromVersion(version);

        /// <summary>A date and time as firmware packs them in two 16-bit words (FAT style): date = (year - 1980) &lt;&lt; 9 |
        /// month &lt;&lt; 5 | day, time = hour &lt;&lt; 11 | minute &lt;&lt; 5 | second / 2. None or an invalid one gives DateTime.MinValue.</summary>
        public static DateTime GetDatetimeFromFirmware(ushort? date, ushort? time)
        {
            if (date == null || time == null)
                return DateTime.MinValue;
            try
            {
                return new DateTime(1980 + (date.Value >> 9), (date.Value >> 5) & 15, date.Value & 31,
                    time.Value >> 11, (time.Value >> 5) & 63, 2 * (time.Value & 31));
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>Formats major, minor, build and revision with format ("{0}.{1}"); no version gives "".</summary>
        public static string GetVersion(this Version version, string format)
        {
            return version == null ? string.Empty : string.Format(format, version.Major, version.Minor, version.Build, version.Revision);
        }

        public static string FormatVersion(Version version, string format) => GetVersion(version, format);
    }
}
