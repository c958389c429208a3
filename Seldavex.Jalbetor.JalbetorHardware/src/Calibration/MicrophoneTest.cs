/*
 * Runs a live microphone level check. Start turns on octave-band VU measurement, registers the
 * octave-band handler, and sends the stored input selection again. Each band event is reported
 * through MeasuredValue. Setting InputTransducer or IsGainOn sends SetMeasureInput at once, even
 * outside a run. Stop clears the input selection and removes the handler.
 */
using System;
using System.IO;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;
using ZALNERO.Common.StandardCommunication;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
	class MicrophoneTest : IMicrophoneTest
	{
		const double LevelScale = 10;
		readonly CommunicationHelper communicationHelper;
		InputTransducer inputTransducer;
		readonly MicrophoneConverter microphoneConverter = new MicrophoneConverter();

		public MicrophoneTest(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
		}

		public int MeasurementId => 0x40070012;
		public bool Running { get; private set; }
		public Type GetInterfaceType => typeof(IMicrophoneTest);

		public bool GetFeatureSupported(string name)
		{
			return false;
		}

		public void Start()
		{
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureOctaveBand);
			communicationHelper.SetEventReceiver(Event.OctaveBandMeasured, OnOctaveBandMeasured);
			// Assigning through the property calls Update, so an input chosen before Start is sent
			// again.
			InputTransducer = inputTransducer;

			Running = true;
		}

		public void Stop()
		{
			Running = false;
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureNone);
			communicationHelper.SendCommand(Command.SetMeasureInput, (byte) 0, (byte) 0);
			communicationHelper.RemoveEventReceiver(Event.OctaveBandMeasured);
		}

		/// <summary>The inputs the device measures: those the microphone converter has a code for.</summary>
		public InputTransducer[] SupportedTransducers { get; } =
			{ InputTransducer.PreciseOaeMicrophone, InputTransducer.ProbeMicrophone, InputTransducer.AdditionalInput, InputTransducer.OutputTester };

		public InputTransducer InputTransducer
		{
			get { return inputTransducer; }
			set { inputTransducer = value; Update(); }
		}

		bool? isGainOn = false;

		public bool? IsGainOn
		{
			get { return isGainOn; }
			set { isGainOn = value; Update(); }
		}

		public event EndMeasurementDelegate EndMeasurement = (a) => { };
		public event Action<double> MeasuredValue = a => { };

		void OnOctaveBandMeasured(ushort command, Parameters parameters, Stream data, int dataLength)
		{
			MeasuredValue(GetValue(parameters));
		}

		static double GetValue(Parameters parameters)
		{
			// Skips seven 16-bit values and reads the eighth, so 612 becomes 61.2.
			parameters.Skip(14);
			return parameters.ReadInt16()/LevelScale;
		}

		void Update()
		{
			// The flag sent is the negation: gain on sends false and gain off sends true, and a
			// null IsGainOn lifts to null.
			communicationHelper.SendCommand(Command.SetMeasureInput, microphoneConverter[inputTransducer], !isGainOn);
		}
	}
}
