/*
 * Assigns IDs to connected transducer cables by sending one assignment command per plug group. It
 * uses the plug states cached by UniqueIdReader to skip groups that are unplugged or report no ID.
 * States are refreshed from the device before programming, so the skip decision uses current data.
 */
using System.Threading;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    internal class UniqueIdProgrammer : IUniqueIdProgrammer
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly TransducerPlugsConverter transducerPlugsConverter = new TransducerPlugsConverter();
        private readonly UniqueIdReader uniqueIdReader;

        public UniqueIdProgrammer(CommunicationHelper communicationHelper, UniqueIdReader uniqueIdReader)
        {
            this.communicationHelper = communicationHelper;
            this.uniqueIdReader = uniqueIdReader;
        }

        #region IUniqueIdProgrammer Members

        public void ProgramCable(OutputTransducer outputTransducer)
        {
            // Only Headset1 is handled, and any other transducer does nothing. The states are read
            // again afterwards so the reader picks up the result of the assignment.
            switch (outputTransducer)
            {
                case OutputTransducer.Headset1:
                    uniqueIdReader.ReadStates();
                    ProgramCable(TransducerPlugs.Phone);
                    uniqueIdReader.ReadStates();
                    break;
            }
        }

        public void ProgramCables()
        {
            // States are read once for all four groups, not between them.
            uniqueIdReader.ReadStates();
            ProgramCable(TransducerPlugs.Phone);
            ProgramCable(TransducerPlugs.PatientResponse);
            ProgramCable(TransducerPlugs.RoomMonitorMicrophone);
            ProgramCable(TransducerPlugs.OscarMicrophones);
        }

        #endregion IUniqueIdProgrammer Members

        private void ProgramCable(TransducerPlugs idPlugs)
        {
            // A group is skipped if any of its slots is NoOutput or NoOutputId, so the phone group
            // needs both headset slots ready. An unmapped group reads as NoOutput and is always
            // skipped.
            if (uniqueIdReader.AnyNoIdOrDisconnected(idPlugs))
            {
                return;
            }
            communicationHelper.SendCommand(Command.AssignTransducerId, transducerPlugsConverter[idPlugs], false);
            // Waits 100 ms after each assignment before the next command is sent.
            Thread.Sleep(100);
        }
    }
}
