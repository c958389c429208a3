/*
 * Sends monitor and talkback commands to one of two channels, picked from the monitor output that
 * Output converts.
 */
using System;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Test.JalbetorMonitorControl
{
    internal class GeneralMonitorControl : IJalbetorMonitorControl
    {
        private readonly CommunicationHelper communicationHelper;
        private short convertedOutput;

        public GeneralMonitorControl(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public MonitorOutput Output { 
            set
            {
                convertedOutput = Converter.Convert(value);
            }
        }

        public void TurnOffOther()
        {
            // Channel 1 gives 2, and any other value gives 1, including the 0 left when Output was
            // never set.
            var convertedOther = convertedOutput == 1 ? 2 : 1;
            // The 59 here is the highest value GetMonitorTalkbackValue returns.
            communicationHelper.SendCommand16Bit(Command.SetMonitor, convertedOther, 3, 0, 59);
            communicationHelper.SendCommand16Bit(Command.SetTalkback, convertedOther, 0, 59);
        }

        public void UpdateMonitor(double value)
        {
            communicationHelper.SendCommand16Bit(Command.SetMonitor, convertedOutput, 3, value > 0.1, GetMonitorTalkbackValue(value));
        }

        public void UpdateTalkBack(double value)
        {
            communicationHelper.SendCommand16Bit(Command.SetTalkback, convertedOutput, (value > 0.1), GetMonitorTalkbackValue(value));
        }

        /// <summary>
        /// Maps a 0–100 level to 6–59, falling as the level rises: 100 gives 6, 50 gives 33, and 0
        /// gives 60, which is capped to 59. Callers treat levels at or below 0.1 as off.
        /// </summary>
        internal static double GetMonitorTalkbackValue(double value)
        {
            return Math.Min(54 * (100 - value) / 100.0 + 6, 59);
        }
    }
}
