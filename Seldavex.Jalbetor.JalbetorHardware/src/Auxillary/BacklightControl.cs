/*
 * Keeps the backlight level and sends each newly set value to the device as a one-byte
 * SetBacklight command, writing it to the trace output first.
 */
using System.Diagnostics;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	class BacklightControl : IBacklightControl
	{
		private readonly CommunicationHelper communicationHelper;
		int level = 100;

		public BacklightControl(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
		}

		public int Level
		{
			set
			{
				level = value;
				UpdateLevel();
			}
		}

		private void UpdateLevel()
		{
			Trace.WriteLine($"Level: {level}");

			// While the link is down the value is only kept in the field and traced; nothing is
			// sent.
			if(communicationHelper.IsConnected)
				communicationHelper.SendCommand(Command.SetBacklight, (byte) level);
		}
	}
}
