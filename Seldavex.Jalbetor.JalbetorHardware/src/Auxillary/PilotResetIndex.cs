using ZALNERO.Common.CommunicationTools;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// Class to handle the reset index of the pilot setting for <see cref="ResetIndex"/>.
    /// </summary>
    public class PilotResetIndex
    {
        readonly CommunicationHelper communicationHelper;

        ResetIndex resetIndex;

        /// <summary>
        /// This is  to remember the pilot setting of reset index.
        /// </summary>
        public PilotResetIndex(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
            if (communicationHelper.IsConnected)
                resetIndex = (ResetIndex) communicationHelper.SendCommand<int>(Command.GetResetIndex);
            else
                communicationHelper.ConnectionEstablished += CommunicationHelperOnConnectionEstablished;
        }

        void CommunicationHelperOnConnectionEstablished()
        {
            resetIndex = (ResetIndex)communicationHelper.SendCommand<int>(Command.GetResetIndex);
        }


        public ResetIndex ResetIndex
        {
            get { return resetIndex; }
            // The device is written to only when the value changes. The value is sent as a single
            // byte.
            set
            {
                if (resetIndex == value)
                    return;

                resetIndex = value;

                communicationHelper.SendCommand(Command.SetResetIndex, (byte)resetIndex);

            }
        }

       
    }


   
}
