/*
 * Calibrates a chosen input microphone. Start turns on VU measurement and selects InputTransducer
 * by its converter code. Each octave-band event is then reported through MeasuredReferenceLevel as
 * 20 plus the band reading for Frequency, which defaults to 1000. CalibrationLevel queries the
 * device on every get and sends the scaled value on every set, both for the current
 * InputTransducer.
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
	class MicrophoneCalibration : IMicrophoneCalibration
	{
		const double LevelScale = 10;
		readonly CommunicationHelper communicationHelper;
		double calibrationLevel;
		readonly MicrophoneConverter microphoneConverter = new MicrophoneConverter();

		public MicrophoneCalibration(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
			Frequency = 1000;
		}

		public int MeasurementId => 0x4007000C;
		public bool Running { get; private set; }

		public Type GetInterfaceType => typeof(IMicrophoneCalibration);


		public bool GetFeatureSupported(string name)
		{
			return false;
		}

		public event EndMeasurementDelegate EndMeasurement = (a) => { };


		public void Start()
		{
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureBoth);
			communicationHelper.SendCommand(Command.SetMeasureInput, microphoneConverter[InputTransducer], true);
			communicationHelper.SetEventReceiver(Event.OctaveBandMeasured, OnOctaveBandMeasured);

			Running = true;
		}

		public void Stop()
		{
			Running = false;
			communicationHelper.SendCommand(Command.SetVuMeter, Constants.VuMeasureNone);
			communicationHelper.SendCommand(Command.SetMeasureInput, (byte) 0, (byte) 0);
			communicationHelper.RemoveEventReceiver(Event.OctaveBandMeasured);
		}

		public InputTransducer InputTransducer { get; set; }
		public int Frequency { get; set; }

		public event MeasuredReferenceLevelDelegate MeasuredReferenceLevel = a => { };


		public double CalibrationLevel
		{
			get
			{
				var parameters = new Parameters();
				parameters.WriteInt16Values(microphoneConverter[InputTransducer]);
				// The same Parameters object carries the request and, by ref, the reply that is
				// read back below.
				communicationHelper.SendCommand(Command.GetInputCalibration, ref parameters);
				calibrationLevel = parameters.ReadInt16() / LevelScale;
				return calibrationLevel;
			}
			set
			{
				calibrationLevel = value;
				// The value is scaled to tenths, so 94.0 is sent as 940.
				communicationHelper.SendCommand16Bit(Command.SetInputCalibration, microphoneConverter[InputTransducer], value * LevelScale);
			}
		}

		void OnOctaveBandMeasured(ushort command, Parameters parameters, Stream data, int dataLength)
		{
			// For example, a reading of 740 gives 74.0, so 94.0 is reported.
			MeasuredReferenceLevel(20 + GetValue(parameters));
		}

		double GetValue(Parameters parameters)
		{
			// After 2 skipped bytes, 250 Hz reads the next value, and 1000 Hz skips two more
			// 16-bit values first. Any other frequency returns 0, so 20 is reported.
			parameters.Skip(2);
			switch(Frequency)
			{
				case 250:
					return parameters.ReadInt16() / LevelScale;
				case 1000:
					parameters.Skip(4);
					return parameters.ReadInt16() / LevelScale;
				default:
					return 0;
			}
		}
	}
}
