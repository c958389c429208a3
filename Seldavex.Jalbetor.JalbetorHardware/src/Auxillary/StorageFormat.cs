/*
 * Starts a format of the device's data flash and reports progress and the outcome through events.
 * Format registers a receiver for the completion event and sends the command. A background task
 * then reports estimated progress for ten seconds, waits for the receiver's signal and raises
 * Completed. Completed in turn raises ProgressChanged with 1.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommonTools.CeTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	internal class StorageFormat : IStorageFormat
	{
		private readonly CommunicationHelper communicationHelper;
		private readonly ManualResetEvent doneEvent = new ManualResetEvent(false);
		/// <summary>
		/// Written by the event receiver and read by the background task, hence volatile.
		/// </summary>
		private volatile bool result;
		private const int FormatTime = 10000;
		private const int Tick = 100;

		public StorageFormat(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
			Completed += delegate { ProgressChanged(1); };
		}

		public event Action<double> ProgressChanged = delegate { };

		#region IStorageFormat Members

		public void Format()
		{
			result = false;
			// Reset before the command is sent, so a signal left from an earlier format cannot end
			// this wait early.
			doneEvent.Reset();
			communicationHelper.SetEventReceiver(Event.FormatComplete, OnFormatComplete);
			communicationHelper.SendCommand(Command.FormatDataFlash, (short)0, 0x5555);
			Task.Run(delegate
			{
				using (new TimingTracer("Format:"))
				{
					for (var i = 0; i < FormatTime; i += Tick)
					{
						// Progress is based on elapsed time, not on device reports: after 5000 ms
						// it reads 5000 * 0.9 / 10000 = 0.45, and it reaches 0.891 on the last
						// tick.
						ProgressChanged(i * 0.9 / FormatTime);
						Thread.Sleep(Tick);
					}
					ProgressChanged(0.9);
					//20 seconds should be enough
					doneEvent.WaitOne(20000);
					// If no completion event arrives in time, result is still false and Completed
					// reports failure.
					Completed(result);
				}
			});
		}

		public event Action<bool> Completed = delegate { };

		#endregion IStorageFormat Members

		private void OnFormatComplete(ushort command, Parameters parameters, System.IO.Stream data, int dataLength)
		{
			// The first two values are skipped, and a nonzero 32-bit value after them means
			// success.
			parameters.Skip(2);
			result = parameters.ReadInt32() != 0;
			doneEvent.Set();
		}
	}
}
