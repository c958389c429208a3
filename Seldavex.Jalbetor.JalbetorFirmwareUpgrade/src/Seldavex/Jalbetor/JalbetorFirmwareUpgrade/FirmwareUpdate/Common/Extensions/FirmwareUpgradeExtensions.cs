/*
 * Formats a version picked from a firmware object by a caller-supplied selector, using that
 * object's own VersionFormat string, so hardware and file versions print alike.
 */
using System;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.FirmwareUpdate.Interfaces;

namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Common.Extensions
{
    public static class FirmwareUpgradeExtensions
    {
        public static string GetVersion(this IFirmwareUpgrade firmwareUpgrade, Func<IFirmwareUpgrade, Version> getFunc)
        {
            return getFunc(firmwareUpgrade).GetVersion(firmwareUpgrade.VersionFormat);
        }
    }
}
