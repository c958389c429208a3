/*
 * Keeps a cache of calibration structures per transducer plug and keeps it in step with the
 * device. Every connection triggers Reload, which reads each supported plug's raw data and parses
 * it into the cache. Import writes XML data to the device and into the cache. Export reads live
 * device data into XML. Save writes every cached structure back, programs cables, commits the
 * calibration information, and sets hasSaved so that the final disconnect resets the device over
 * USB. CalibrationChanged is raised after Import and Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.StandardCommunication;
using ZALNERO.Common.UsbCommunication;
using ZALNERO.Common.XmlTools;
using Seldavex.Common.HardwareTools.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
	class CalibrationManager: ZALNERO.Common.GeneralHardware.ICalibrationManager
	{
		readonly CommunicationHelper communicationHelper;
		/// <summary>
		/// The constructor makes TransducerInfo.Create(null) the default for plugs that have no
		/// entry.
		/// </summary>
		readonly SimpleDictionary<TransducerPlugs, TransducerInfo> calibrationStructures; 
		readonly CalibrationInformation calibrationInformation;
		readonly TransducerPlugs[] transducerPlugsList;
		private readonly HardwareFeatures hardwareFeatures;

		public CalibrationManager(CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures, ZALNERO.Common.GeneralHardware.Audiometer.Calibration.IUniqueIdProgrammer uniqueIdProgrammer)
		{
			this.communicationHelper = communicationHelper;
			this.hardwareFeatures = hardwareFeatures;
			// The 'as' cast gives null for any other programmer implementation, and Save then
			// skips cable programming through the null-conditional call.
			this.uniqueIdProgrammer = uniqueIdProgrammer as UniqueIdProgrammer;
			calibrationStructures = new SimpleDictionary<TransducerPlugs, TransducerInfo>
			{
				DefaultValueCreator = () => TransducerInfo.Create(null)
			};

			calibrationInformation = new CalibrationInformation(communicationHelper);

			// The distinct hardware plugs behind all supported outputs; Reload walks exactly this
			// set.
			transducerPlugsList = hardwareFeatures.GetSupportedOutputs().Select(hardwareFeatures.GetHardwareTransducer).Distinct().ToArray();

			communicationHelper.ConnectionEstablished += OnConnectionEstablished;
			// This is an assignment, not a subscription, so it replaces any handler already stored
			// there.
			communicationHelper.FinalDisconnecting = OnFinalDisconnecting;
		}

		void OnFinalDisconnecting()
		{
			// The reset on disconnect happens only once Save has run on this instance.
			if (hasSaved)
				communicationHelper.GetInternalCommunication<UsbCommunication>().DisconnectWithReset((ushort)Command.Reset, null);
		}

		public ICalibrationInformation CalibrationInformation => calibrationInformation;

		public event CalibrationChangedDelegate CalibrationChanged = () => { };

		public void SetCalibrationMode(bool calibrationModeOn)
		{
		}

		public void Import(XmlElement root, ImportExportOption options)
		{
			if(root.Name != "JalbetorCalibration")
				throw new NotSupportedException("Error: File does not contain data from the correct hardware.");

			foreach(var output in GetOutputs(options))
			{
				// If an output has no data in the file, it is skipped, and its cached structure
				// and device data stay as they were.
				var data = XmlHelper.ToHexBinary(XmlHelper.SelectSingleNode(root, string.Format("Data[@Output='{0}']", output)));

				if(data.Length == 0)
					continue;

				// The bytes go to the device first and are then parsed into the cache, so the
				// cache matches without a second read.
				WriteTransducerData(output, data);
				ReadTransducerData(output, data);
			}
			CalibrationChanged();
		}

		public XmlDocument Export(ImportExportOption options)
		{
			var target = XmlHelper.CreateDocument("JalbetorCalibration");

			Export(target.DocumentElement, options);
			
			return target;
		}

		public void Export(XmlElement target, ImportExportOption options)
		{
			foreach(var output in GetOutputs(options))
				XmlHelper.WriteAttribute(XmlHelper.AddElement(target, "Data", XmlHelper.ToStringFromHexBinary(ReadTransducerData(output))), "Output", output);
		}

		public void Reload()
		{
			foreach(var output in transducerPlugsList)
			{
				// The one-argument overload reads raw bytes from the device. The two-argument
				// overload below only parses a buffer into the cache.
				var buffer = ReadTransducerData(output);
				ReadTransducerData(output, buffer);
			}
			CalibrationChanged();
		}

		public void Save()
		{
			// The order matters: transducer structures first, then cables, then
			// SaveCalibrationData with the calibration information packed into parameters.
			SendCalibration();
			uniqueIdProgrammer?.ProgramCables();
			var parameters = new Parameters();
			calibrationInformation.Save(ref parameters);
			communicationHelper.SendCommand(Command.SaveCalibrationData, parameters);
			hasSaved = true;
		}

		public ErrorCodeSave ErrorCodeSave { get; set; }
		public CalibrationLoadFailed CalibrationLoadFailed { get; set; }
		public event ExternalDataSaveDelegate ExternalDataSave;

		readonly TransducerPlugsConverter transducerPlugsConverter = new TransducerPlugsConverter();

		readonly UniqueIdProgrammer uniqueIdProgrammer;
		bool hasSaved;

		public TransducerInfo GetTransducerInfo(TransducerPlugs transducerPlugs)
		{
			return calibrationStructures[transducerPlugs];
		}

		public void SetTransducerInfo(TransducerPlugs transducerPlugs, TransducerInfo transducerInfo)
		{
			calibrationStructures[transducerPlugs] = transducerInfo;
		}

		internal void SetTransducerInfos(SimpleDictionary<TransducerPlugs, TransducerInfo> dictionary)
		{
			dictionary.ForEach(pair => SetTransducerInfo(pair.Key, pair.Value));
		}

		internal void SendCalibration()
		{
			// Every cached plug is written, including entries the default creator added on lookup.
			// A null structure gives null data, which WriteTransducerData skips.
			calibrationStructures.Keys.ForEach(plugs => WriteTransducerData(plugs, calibrationStructures[plugs]?.WriteStructure().ToArray()));
		}

		void OnConnectionEstablished()
		{
			Reload();
		}

		byte[] ReadTransducerData(TransducerPlugs plugs)
		{
			// The plug is sent as the device code from transducerPlugsConverter.
			return communicationHelper.SendCommandGetData(Command.ReadTransducerData2, transducerPlugsConverter[plugs]);
		}

		IEnumerable<TransducerPlugs> GetOutputs(ImportExportOption options)
		{
			// Only outputs that are both requested and supported are used, each mapped to its
			// hardware transducer; two outputs can map to the same plug, which is used once.
			return options.GetAudiometerOutputs().Intersect(hardwareFeatures.GetSupportedOutputs()).Select(hardwareFeatures.GetHardwareTransducer).Distinct();
		}

		void ReadTransducerData(TransducerPlugs plugs, byte[] buffer)
		{
			calibrationStructures[plugs] = TransducerInfo.Create(buffer);
		}

		void WriteTransducerData(TransducerPlugs plugs, byte[] data)
		{
			if(data != null)
				communicationHelper.SendCommandSetData(Command.WriteTransducerCalibrationData, data, transducerPlugsConverter[plugs]);
		}
	}
}
