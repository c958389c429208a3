/*
 * Tracks the connection state of five transducer plugs and raises events when the headset plugs
 * change. States are read from the device on each connection and whenever the device reports a
 * plug insertion or removal, and both paths feed the same parser. The cache is cleared when the
 * connection is lost. Each change is forwarded to PlugSense by name, and a change on either
 * headset slot raises one event for Headset1 and one for Headset2. AnyNoIdOrDisconnected lets
 * UniqueIdProgrammer skip plug groups that cannot be programmed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	internal class UniqueIdReader : IUniqueIdReader
	{
		private static readonly PlugStateConverter plugStateConverter = new PlugStateConverter();
		private readonly CommunicationHelper communicationHelper;
		private readonly PlugSense plugSense;
		/// <summary>
		/// Cached state per slot index 0 to 4, in the same order as names.
		/// </summary>
		private readonly SimpleDictionary<int, PlugState> currentStates = new SimpleDictionary<int, PlugState>();
		private readonly string[] names = { "Headset1Right", "Headset1Left", "PatientResponse", "RoomMonitor", "Oscar" };

		public UniqueIdReader(CommunicationHelper communicationHelper, PlugSense plugSense)
		{
			this.communicationHelper = communicationHelper;
			this.plugSense = plugSense;
			communicationHelper.ConnectionEstablished += ReadStates;
			communicationHelper.ConnectionLost += () => currentStates.Clear();
			communicationHelper.SetEventReceiver(Event.PlugInsertedRemoved, OnPlugInsertedRemoved);
		}

		#region IUniqueIdReader Members

		public ulong ReadUniqueId(OutputTransducer outputTransducer)
		{
			throw new NotSupportedException();
		}

		public PlugState GetState(OutputTransducer outputTransducer)
		{
			// A transducer with no slot index reads as NoOutput.
			return GetState(Converter.ConvertOutputToIndex(outputTransducer));
		}

		public event Action<OutputTransducer> CorrectPlugInserted = delegate { };
		public event Action<OutputTransducer> IncorrectPlugInserted = delegate { };
		public event Action<OutputTransducer> PlugRemoved = delegate { };

		#endregion IUniqueIdReader Members

		internal void ReadStates()
		{
			var parameters = communicationHelper.SendCommand16BitWithResponse(Command.GetTransducerIdState);
			ReadStates(parameters);
		}

		private PlugState GetState(int? index)
		{
			return index == null ? PlugState.NoOutput : currentStates[index.Value];
		}

		private void OnPlugInsertedRemoved(ushort command, Parameters parameters, Stream data, int dataLength)
		{
			ReadStates(parameters);
		}

		private void ReadStates(Parameters parameters)
		{
			// The device sends seven states. The first two are read and discarded so the remaining
			// five line up with names, and each is converted and stored under its position among
			// those five.
			Enumerable.Range(0, 7)
				.Select(i => parameters.Read<HardwarePlugState>())
				.Skip(2)
				.Select(state => plugStateConverter[state])
				.ForEach((state, i) => SetState(i, state))
				;
		}

		private void SetState(int index, PlugState newState)
		{
			// An unchanged state is ignored, so repeated reports raise no events and send no
			// PlugSense updates.
			if (currentStates[index] == newState)
			{
				return;
			}
			currentStates[index] = newState;
			plugSense.UpdateState(names[index], newState != PlugState.NoOutput);
			// Only slots 0 and 1 (Headset1Right and Headset1Left) raise events, and a change on
			// either one raises the event for both Headset1 and Headset2.
			if (index > 1)
			{
				return;
			}
			var action = GetAction(newState);
			action(OutputTransducer.Headset1);
			action(OutputTransducer.Headset2);
		}

		private Action<OutputTransducer> GetAction(PlugState newState)
		{
			// NoOutput maps to removal and Headset to a correct insertion. SoundField, Insert and
			// NoOutputId count as incorrect, and any other state throws.
			switch (newState)
			{
				case PlugState.NoOutput:
					return PlugRemoved;
				case PlugState.Headset:
					return CorrectPlugInserted;
				case PlugState.SoundField:
				case PlugState.Insert:
				case PlugState.NoOutputId:
					return IncorrectPlugInserted;
			}
			throw new NotSupportedException();
		}

		/// <summary>
		/// Maps a plug group to the slots it occupies. The phone group covers both headset slots,
		/// and an unknown group yields a single null, which GetState reads as NoOutput.
		/// </summary>
		private static IEnumerable<int?> GetStateIndexes(TransducerPlugs idPlugs)
		{
			switch (idPlugs)
			{
				case TransducerPlugs.PatientResponse:
					yield return 2; //Patient response
					break;
				case TransducerPlugs.RoomMonitorMicrophone:
					yield return 3; //Room Monitor
					break;
				case TransducerPlugs.OscarMicrophones:
					yield return 4; //Oscar
					break;
				case TransducerPlugs.Phone:
					yield return 0; //Headset A1
					yield return 1; //Headset B1
					break;
				default:
					yield return null;
					break;
			}
		}

		/// <summary>
		/// True when any slot of the group is disconnected or reports no ID, so an unknown group
		/// always gives true.
		/// </summary>
		public bool AnyNoIdOrDisconnected(TransducerPlugs idPlugs)
		{
			return GetStateIndexes(idPlugs)
				.Select(GetState)
				.Any(NoIdOrDisconnected);
		}

		private static bool NoIdOrDisconnected(PlugState plugState)
		{
			return plugState == PlugState.NoOutput || plugState == PlugState.NoOutputId;
		}
	}
}
