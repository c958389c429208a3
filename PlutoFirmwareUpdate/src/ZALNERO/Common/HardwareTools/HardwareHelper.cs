/*
 * Packs a Version into an int and back: major in the top byte, minor in the next, build in the low
 * 16 bits; 0x01020003 becomes 1.2.3.
 */
using System;

namespace ZALNERO.Common.HardwareTools
{
    static class HardwareHelper
    {
        internal static Version VersionFromInt32(int version)
        {
            return new Version(version >> 24, (version >> 16) & 0xFF, version & 0xFFFF);
        }

        internal static int VersionToInt32(Version version)
        {
            return (version.Major << 24) | (version.Minor << 16) | (version.Build & 0xFFFF);
        }
    }
}
