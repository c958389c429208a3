/*
 * Implements the boot interface for this device with a reset path only. Reset asks the USB link to
 * disconnect with a Reset command, then blocks the calling thread until the link reports it is
 * gone, and waits a further 180 ms. Boot and RegisterDspBooted do nothing, and neither event is
 * raised here.
 */
using System;
using System.Threading;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.UsbCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	class BootTester : IBoot
	{
		readonly CommunicationHelper communicationHelper;

		public BootTester(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
		}

		public event Action<MeasurementGroup> AttemptDspBooted = a => {};
		public event Action DspReset = () => {};

		public void Reset()
		{
			var communication = communicationHelper.GetInternalCommunication<UsbCommunication>();
			// Without a USB link underneath, Reset returns at once and does not wait.
			if(communication == null)
				return;
			communication.DisconnectWithReset((ushort) Communication.Command.Reset, null);
			// Busy-waits in 10 ms steps until the link drops.
			while(communication.Connected)
				Thread.Sleep(10);
			Thread.Sleep(180);
		}
        

        public void Boot(MeasurementGroup measurementGroup)
        {
        }

        public MeasurementGroup BootedModuleId { get ; }

        public void RegisterDspBooted(MeasurementGroup activeGroup, BootPriority priority, Action action)
        {
        }
    }
}
