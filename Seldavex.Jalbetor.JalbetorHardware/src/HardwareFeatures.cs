using ZALNERO.Common.CommonTools.FeatureTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Seldavex.Jalbetor.JalbetorHardware
{
    /// <summary>
    /// Determines hardware capabilities based on JALBETOR PID and Firmware version. Only add features 
    /// that can be determined using these parameters, not features dependent on communications. 
    /// </summary>
    public class HardwareFeatures
    {
        private readonly FeatureChecker featureChecker;

        /// <summary>
        /// The features of the product. Each entry names a feature (the member that asks for it),
        /// a product that has it and, for a value, its values.
        /// </summary>
        public HardwareFeatures(int pid, Version version)
        {
            Pid = (Pids)pid;
            Version = version;
            featureChecker = new FeatureChecker
            {
                // AD528: file system (client files, speech material, logo), speech, talkback,
                // sixteen LEDs, two free field outputs and insert masking.
                { nameof(SupportsFileSystem), AD528 },
                { nameof(SupportsSpeech), AD528 },
                { nameof(HasTalkback), AD528 },
                { nameof(NumberOfLeds), AD528, 16 },
                { nameof(GetSupportedSignals), AD528, Off, SignalType.PureTone, SignalType.WarbleTone, SignalType.Narrow, SignalType.Crescendo, SignalType.NarrowCrescendo },
                { nameof(GetSupportedOutputs), AD528, OutputTransducer.PhoneLeft, OutputTransducer.PhoneRight, OutputTransducer.InsertLeft, OutputTransducer.InsertRight,
                    OutputTransducer.MaskingLeft, OutputTransducer.Bone, OutputTransducer.FreeFieldInternal, OutputTransducer.FreeFieldExternal },
                // MA33: data blocks, one patient, cables with ids, insert masking.
                { nameof(HasDataBlocks), MA33 },
                { nameof(SupportsSinglePatient), MA33 },
                { nameof(HasUniqueIdCables), MA33 },
                { nameof(GetSupportedSignals), MA33, Off, SignalType.PureTone, SignalType.WarbleTone, SignalType.Narrow },
                { nameof(GetSupportedOutputs), MA33, OutputTransducer.PhoneLeft, OutputTransducer.PhoneRight, OutputTransducer.MaskingLeft, OutputTransducer.Bone },
                // Pilot: data blocks (speech language pack), one patient, speech.
                { nameof(HasDataBlocks), Pilot },
                { nameof(SupportsSinglePatient), Pilot },
                { nameof(SupportsSpeech), Pilot },
                { nameof(GetSupportedSignals), Pilot, Off, SignalType.PureTone, SignalType.WarbleTone, SignalType.Narrow },
                { nameof(GetSupportedOutputs), Pilot, OutputTransducer.PhoneLeft, OutputTransducer.PhoneRight, OutputTransducer.Bone },
                // RA360: the screening audiometer with its sessions, automatic test, room and
                // daily check microphones, backlight and device serial number.
                { nameof(IsRA360), RA360 },
                { nameof(HasDataBlocks), RA360 },
                { nameof(HasSimpleAutoTest), RA360 },
                { nameof(HasOscarMicrophones), RA360 },
                { nameof(HasAmbientMicrophone), RA360 },
                { nameof(HasBacklightControl), RA360 },
                { nameof(HasDeviceSerialNumber), RA360 },
                { nameof(GetSupportedSignals), RA360, Off, SignalType.PureTone, SignalType.WarbleTone },
                { nameof(GetSupportedOutputs), RA360, OutputTransducer.PhoneLeft, OutputTransducer.PhoneRight }
            };
        }

        /// <summary>
        /// JALBETOR PID
        /// </summary>
        public Pids Pid { get; }

        /// <summary>
        /// Firmware version
        /// </summary>
        public Version Version { get; set; }

        #region Interrogations
        /// <summary>
        /// Obtain the list of signals supported by the JALBETOR.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<SignalType> GetSupportedSignals()
        {
            return GetValues<SignalType>();
        }

        /// <summary>
        /// Obtain the list of output transducers supported by the JALBETOR.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<OutputTransducer> GetSupportedOutputs()
        {
            return GetValues<OutputTransducer>();
        }
        #endregion

        /// <summary>
        /// Convert output transducer to hardware id.
        /// </summary>
        /// <param name="transducer"></param>
        /// <returns></returns>
        internal TransducerPlugs GetHardwareTransducer(OutputTransducer transducer)
        {
            switch (transducer)
            {
                case OutputTransducer.PhoneLeft:
                case OutputTransducer.PhoneRight:
                    return TransducerPlugs.Phone;
                case OutputTransducer.InsertLeft:
                case OutputTransducer.InsertRight:
                    return TransducerPlugs.InsertPhone;
                case OutputTransducer.MaskingLeft:
                    return TransducerPlugs.InsertMasking;
                case OutputTransducer.Bone:
                    return TransducerPlugs.Bone;
                case OutputTransducer.FreeFieldInternal:
                case OutputTransducer.FreeFieldExternal:
                    return TransducerPlugs.FreeField;
            }

            // Any transducer not listed, including one added to the enum later, throws here.
            throw new NotSupportedException();
        }

        /// <summary>
        /// True, if the Jalbetor supports a file system.
        /// </summary>
        /// <remarks>MA33 up</remarks>
        public bool SupportsFileSystem => IsSupported();

        /// <summary>
        /// True, if the Jalbetor uses data blocks for test and calibration results.
        /// </summary>
        /// <remarks>MA33 up</remarks>
        public bool HasDataBlocks => IsSupported();

        /// <summary>
        /// True, if the Jalbetor supports a single patient.
        /// </summary>
        /// <remarks>MA33 up</remarks>
        public bool SupportsSinglePatient => IsSupported();

        /// <summary>
        /// Number of LEDs reported in Data Probe.
        /// </summary>
        public int NumberOfLeds => GetValue<int>();

        /// <summary>
        /// True, if the Jalbetor supports speech materials.
        /// </summary>
        public bool SupportsSpeech => IsSupported();

        /// <summary>
        /// Total number of outputs supported by the Jalbetor.
        /// </summary>
        public int OutputCount => GetValue<int>();

        /// <summary>
        /// True, if the Jalbetor supports Free Field measurements.
        /// </summary>
        public bool HasFreeField => IsSupported();

        /// <summary>
        /// True, if the Jalbetor supports OSCAR microphones as described in EN60645-6.
        /// </summary>
        public bool HasOscarMicrophones => IsSupported();

        /// <summary>
        /// True, if the Jalbetor has an ambient microphone.
        /// </summary>
        public bool HasAmbientMicrophone => IsSupported();

        /// <summary>
        /// True, if the Jalbetor has speech management that can fill in speech on Talk Forward, Tone
        /// Forward, Talk Backward or Tone Backward events.
        /// </summary>
        public bool HasSpeechManagement => IsSupported();

        /// <summary>
        /// True, if the Jalbetor has unique ids in the audiometer cables.
        /// </summary>
        /// <remarks>MA33 and the new KAMPI will set this</remarks>
        public bool HasUniqueIdCables => IsSupported();

        /// <summary>
        /// True, if the JALBETOR's insert masking cable has a normal mapping to stimulus and
        /// transducer. 
        /// <remarks>
        /// MA33: The pre-production units switched stimulus and tranducer mapping but delivered
        /// the correct data in GetSupportedSignals and GetSupportedOutputs.
        /// </remarks>
        /// </summary>
        public bool MappedInsertMasking => IsSupported();

        /// <summary>
        /// True, if the JALBETOR is RA360.
        /// </summary>
        public bool IsRA360 => IsSupported();

        /// <summary>
        /// True, if the JALBETOR has a controllable backlight.
        /// </summary>
        public bool HasBacklightControl => IsSupported();

        /// <summary>
        /// True, if the JALBETOR supports talkback.
        /// </summary>
        public bool HasTalkback => IsSupported();

        /// <summary>
        /// True, if the JALBETOR supports SimpleAutoTest.
        /// </summary>
        public bool HasSimpleAutoTest => IsSupported();

        /// <summary>
        /// True, if the JALBETOR has device serial number.
        /// </summary>
        public bool HasDeviceSerialNumber => IsSupported();

        /// <summary>
        /// True, if the JALBETOR has bone filter file for Japan Speech standard.
        /// </summary>
        public bool HasJapanSpeechStandard => IsSupported();

        /// <summary>
        /// Output voltage as reported by data probe.
        /// </summary>
        /// <returns></returns>
        public double GetOutputVoltage()
        {
            // Read as an integer and widened to double, so a fractional configured value cannot be
            // returned.
            return GetValue<int>();
        }

        /// <summary>
        /// Get the transducer file data for the model.
        /// </summary>
        internal string GetTransducerFilters()
        {
            string filterData;
            // MA33, Pilot and RA360 share the pilot filter data; any other model throws.
            switch (Pid)
            {
                case Pids.MA33:
                case Pids.Pilot:
                case Pids.RA360:
                {
                    filterData = Resources.PilotTransducerFilters;
                    break;
                }
                case Pids.AD528:
                {
                    filterData = Resources.TransducerFilters;
                    break;
                }
                default:
                    throw new NotSupportedException();
            }

            return filterData;
        }

        /// <summary>
        /// CallerMemberName supplies the calling property name, which is the key used by the
        /// feature checker.
        /// </summary>
        private bool IsSupported([CallerMemberName] string methodName = null)
        {
            return featureChecker.IsSupported((int)Pid, Version, methodName);
        }

        private T[] GetValues<T>([CallerMemberName] string methodName = null)
        {
            return featureChecker.GetValues<T>((int)Pid, Version, methodName);
        }

        private T GetValue<T>([CallerMemberName] string methodName = null)
        {
            // An empty result gives default(T), so a numeric feature with no entry reads as 0.
            return featureChecker.GetValues<T>((int)Pid, Version, methodName).FirstOrDefault();
        }

        private const int AD528 = (int)Pids.AD528;

        private const int MA33 = (int)Pids.MA33;

        private const int Pilot = (int)Pids.Pilot;

        private const int RA360 = (int)Pids.RA360;

        private const SignalType Off = 0;
    }
}
