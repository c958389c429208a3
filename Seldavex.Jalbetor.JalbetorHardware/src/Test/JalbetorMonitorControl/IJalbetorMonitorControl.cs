/*
 * Monitor control that takes monitor and talk-back levels as doubles, has a write-only Output, and
 * can turn the other monitoring off.
 */
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Test.JalbetorMonitorControl
{
    internal interface IJalbetorMonitorControl
    {
        void UpdateMonitor(double value);
        MonitorOutput Output { set; }
        void UpdateTalkBack(double value);

        void TurnOffOther();
    }
}
