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

        /// <summary>Formats major, minor, build and revision with format ("{0}.{1}"); no version gives "".</summary>
        public static string GetVersion(this Version version, string format)
        {
            return version == null ? string.Empty : string.Format(format, version.Major, version.Minor, version.Build, version.Revision);
        }

        public static string FormatVersion(Version version, string format) => GetVersion(version, format);
    }
}
