/*
 * Switches off the device's monitor output: RA360 hardware gets a single command, and other
 * hardware gets one SetMonitor command each for channels 1 and 2. Output calibration calls it
 * before entering calibration.
 */
using ZALNERO.Common.CommunicationTools;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Extentions
{
    static class CommunicationHelperExtentions
    {
        internal static void TurnOffMonitor(this CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures)
        {
            if (hardwareFeatures.IsRA360) communicationHelper.SendCommand16Bit(Command.SetMonitorRA660, 0, 60);
            else
            {
                communicationHelper.SendCommand16Bit(Command.SetMonitor, 1, 3, 0, 60);
                communicationHelper.SendCommand16Bit(Command.SetMonitor, 2, 3, 0, 60);
            }
        }
    }
}
