/*
 * Monitor control that sends only the monitor level, through SetMonitorRA660 with no channel
 * number. Output selection, talkback and turning off the other channel are ignored.
 */
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Test.JalbetorMonitorControl
{
    internal class RA360MonitorControl : IJalbetorMonitorControl
    {
        private readonly CommunicationHelper communicationHelper;

        public RA360MonitorControl(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public MonitorOutput Output
        {
            set { }
        }

        public void UpdateMonitor(double value)
        {
            // Uses the same on threshold and level mapping as GeneralMonitorControl.
            communicationHelper.SendCommand16Bit(Communication.Command.SetMonitorRA660, (value > 0.1), GeneralMonitorControl.GetMonitorTalkbackValue(value));
        }

        public void UpdateTalkBack(double value)
        {
        }

        public void TurnOffOther()
        {
        }
    }
}
