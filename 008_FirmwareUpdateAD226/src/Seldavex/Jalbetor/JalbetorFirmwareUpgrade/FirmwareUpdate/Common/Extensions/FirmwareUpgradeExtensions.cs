using ZALNERO.Common.FirmwareUpdate.Interfaces;

namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Common.Extensions
{
    public static class FirmwareUpgradeExtensions
    {
        /// <summary>
        /// Formats the version chosen by getFunc with the upgrade's own VersionFormat, for example
        /// "{0}.{1}".
        /// </summary>
        public static string GetVersion(this IFirmwareUpgrade firmwareUpgrade, System.Func<IFirmwareUpgrade, System.Version> getFunc)
        {
            return ZALNERO.Common.CommonTools.VersionTools.VersionHelper.GetVersion(getFunc(firmwareUpgrade), firmwareUpgrade.VersionFormat);
        }
    }
}
