/*
 * Reads and sets the device clock through two commands, carrying each date and time field as one
 * byte and the year as an offset from 2000.
 */
using System;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	internal class RealtimeClock : IRealTimeClock
	{
		private readonly CommunicationHelper communicationHelper;

		public RealtimeClock(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
		}

		#region IRealTimeClock Members

		public DateTime DateTime
		{
			get
			{
				var parameters = communicationHelper.SendCommand16BitWithResponse(
					Command.GetDateTime);
				// Fields arrive as year, month, day, hour, minute and second, and the setter
				// writes them in the same order.
				var year = parameters.ReadByte();
				var month = parameters.ReadByte();
				var day = parameters.ReadByte();
				var hour = parameters.ReadByte();
				var minute = parameters.ReadByte();
				var second = parameters.ReadByte();
				try
				{
					return new DateTime(2000 + year, month, day, hour, minute, second);
				}
				catch (ArgumentOutOfRangeException)
				{
					// An impossible combination, such as month 0 or day 31 in a 30-day month,
					// returns DateTime.MinValue instead of throwing.
					return DateTime.MinValue;
				}
			}
			set
			{
				var parameters = new Parameters();
				// Only the offset from 2000 is sent, so the year minus 2000 must fit in one byte.
				parameters.Write<byte>(value.Year - 2000);
				parameters.Write<byte>(value.Month);
				parameters.Write<byte>(value.Day);
				parameters.Write<byte>(value.Hour);
				parameters.Write<byte>(value.Minute);
				parameters.Write<byte>(value.Second);
				communicationHelper.SendCommand(Command.SetDateTime, parameters);
			}
		}

		#endregion IRealTimeClock Members
	}
}
