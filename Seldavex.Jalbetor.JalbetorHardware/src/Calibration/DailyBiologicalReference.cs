/*
 * Runs the daily biological reference check. Start turns on VU measurement of both inputs,
 * registers three device event handlers, and sends CalibrateBiological as a 16-bit command.
 * UpdateAnalog events record the current test frequency and ear. Each OctaveBandMeasured event
 * then reports the band level for that frequency through NewMeasurement. A DailyBiological event
 * ends the run with a result of 0 or -1. Stop switches the meter off and removes the handlers,
 * which finishing alone does not do.
 */
using System;
using System.IO;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.StandardCommunication;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
	class DailyBiologicalReference : IDailyBiologicalReference
	{
		#region Fields

		readonly CommunicationHelper communicationHelper;
		int currentFrequency;
		Ear currentEar;
		/// <summary>
		/// The device sends levels as integers in tenths, so 253 becomes 25.3.
		/// </summary>
		const double LevelScale = 10;

		#endregion

		#region Constructor

		public DailyBiologicalReference(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
		}

		#endregion

		#region IDailyBiologicalReference Members

		/// <summary>
		/// Indexed by the frequency byte of UpdateAnalog. Index 0 means no frequency and suppresses
		/// band reports, and a byte above 10 throws IndexOutOfRangeException.
		/// </summary>
		static readonly int[] Frequencies = new int[]
		{
			0, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000
		};

		public int MeasurementId => 0x40010005;
		public bool Running { get; private set; }

		public Type GetInterfaceType => typeof(IDailyBiologicalReference);

		public bool GetFeatureSupported(string name)
		{
			return false;
		}

		public event EndMeasurementDelegate EndMeasurement = (a) => { };
		public event Action<Ear, int, double> NewMeasurement = (a, b, c) => { };

		public void Start()
		{
			// This sends CalibrateBiological with the value 2047, as a 16-bit command.
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureBoth);
			communicationHelper.SetEventReceiver(Event.UpdateAnalog, OnUpdateAnalog);
			communicationHelper.SetEventReceiver(Event.OctaveBandMeasured, OnOctaveBandsMeasured);
			communicationHelper.SetEventReceiver(Event.DailyBiological, OnDailyBiological);
			communicationHelper.SendCommand16Bit(Command.CalibrateBiological, 2047, 0);
			Running = true;
		}

		public void Stop()
		{
			Running = false;
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureNone);
			UnsubscribeEvents();
		}

		void UnsubscribeEvents()
		{
			communicationHelper.RemoveEventReceiver(Event.UpdateAnalog);
			communicationHelper.RemoveEventReceiver(Event.OctaveBandMeasured);
			communicationHelper.RemoveEventReceiver(Event.DailyBiological);
		}

		#endregion

		private void OnUpdateAnalog(ushort command, Parameters parameters, Stream data, int dataLength)
		{
			// Layout: 6 skipped bytes, the frequency index, one ignored byte, then the ear byte,
			// where an even value means left and an odd value means right.
			parameters.Skip(6);
			this.currentFrequency = Frequencies[parameters.ReadByte()];
			parameters.ReadByte();
			var ear = parameters.ReadByte();
			currentEar = (ear & 1) == 0 ? Ear.Left : Ear.Right;
		}

		void OnOctaveBandsMeasured(ushort command, Parameters parameters, Stream data, int datalength)
		{

			// Band reports are dropped until UpdateAnalog has set a nonzero frequency.
			if(currentFrequency == 0) return;

			// Eight 16-bit levels are read in order, each divided by LevelScale.
			double[] measurements =
				{
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale,
					parameters.ReadInt16() / LevelScale
				};

			// Only one band is reported. For example, 1500 Hz maps to index 4, so the fifth value
			// is sent.
			NewMeasurement(currentEar, currentFrequency, measurements[GetFrequencyIndex()]);
		}

		void OnDailyBiological(ushort command, Parameters parameters, Stream data, int datalength)
		{
			var valueDailyBiological = parameters.ReadByte();
			// A value of 1 means the check is still running. Any other value ends it, and a sensor
			// byte of 1 reports 0 while anything else reports -1.
			if(valueDailyBiological == 1) return;

			Running = false;
			
			var valueSensor = parameters.ReadByte();
			if(valueSensor == 1)
				EndMeasurement(0);
			else 
				EndMeasurement(-1);
				
		}

		#region Private Methods

		/// <summary>
		/// Neighbouring test frequencies share a band, such as 750 and 1000 sharing index 3. Any
		/// frequency not listed, including 0, throws.
		/// </summary>
		int GetFrequencyIndex()
		{
			switch(currentFrequency)
			{
				case 250:
					return 1;
				case 500:
					return 2;
				case 750:
				case 1000:
					return 3;
				case 1500:
				case 2000:
					return 4;
				case 3000:
				case 4000:
					return 5;
				case 6000:
				case 8000:
					return 6;
				default:
					throw new ArgumentException("currentFrequency");
			}
		}

		#endregion

	}
}
