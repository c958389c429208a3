// Stand-in for the maker's ZALNERO.Common.GeneralHardware library (not in this repository): the device-independent
// interfaces a calibration program talks to. Only the members the parts call.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

namespace ZALNERO.Common.GeneralHardware
{
    public delegate void ConnectionLostDelegate();

    /// <summary>How a hardware object is built; the calibration program passes the device's USB product id (8 = AD226).</summary>
    public enum HardwareConstructionFlags
    {
    }

    /// <summary>A connection to one device: features are reached through GetInterface (null when not offered)
    /// and measurements through CreateMeasurement (a new object per call).</summary>
    public interface IGeneralHardware
    {
        /// <summary>Serials of the devices of this kind present now.</summary>
        IList<long> DetectedHardware { get; }

        bool Connected { get; }
        bool Connect(long serial);
        void Disconnect();
        string ProductName { get; }
        T GetInterface<T>();
        T CreateMeasurement<T>();
        bool GetFeatureSupported(string feature);
        event ConnectionLostDelegate ConnectionLost;

        /// <summary>The measurement running now, or null.</summary>
        IMeasurement RunningMeasurement { get; }

        /// <summary>The device's USB product id.</summary>
        int ProductId { get; }
    }

    public interface IMeasurement
    {
        bool Running { get; }
        void Start();
        void Stop();
    }

    public delegate void EndMeasurementDelegate(int measurementId);

    /// <summary>Lets one measurement run at a time.</summary>
    public interface IMeasurementLogic
    {
        IMeasurement ActiveMeasurement { get; }

        /// <summary>False when another measurement is running.</summary>
        bool RequestStart(IMeasurement measurement);
    }

    /// <summary>An activity (monitoring) that may run beside a measurement.</summary>
    public interface IMonitorActivity
    {
    }

    /// <summary>A measurement cannot start because another one runs.</summary>
    public class MeasurementRunningException : Exception
    {
        public MeasurementRunningException() : base("Another measurement is running.")
        {
        }

        public MeasurementRunningException(IMeasurement active, IMeasurement requested)
            : base($"{active?.GetType().Name} is running; {requested?.GetType().Name} cannot start.")
        {
        }
    }

    /// <summary>Which kind of device a hardware object drives.</summary>
    public enum HardwareId
    {
        GeneralHardware,
        JalbetorHardware
    }

    public enum ConnectionType
    {
        Usb
    }

    /// <summary>The identifiers of the measurement kinds.</summary>
    public enum MeasurementIdentifiers
    {
        Calibration = 0x40010001
    }

    /// <summary>A group of measurements that one signal processor module runs.</summary>
    public enum MeasurementGroup
    {
        None,
        ImpedanceMeasurement
    }

    public enum BootPriority
    {
        Normal
    }

    public delegate void ExternalDataSaveDelegate();

    /// <summary>A model holding one device: Hardware is null while none is connected; IsConnected changes are
    /// notified.</summary>
    public interface IHardwareModel : INotifyPropertyChanged
    {
        IGeneralHardware Hardware { get; }
        bool IsConnected { get; }

        /// <summary>Closes the connection and stops looking for the device.</summary>
        void Disconnect();
    }

    /// <summary>The calibration sets that Import and Export carry (one per audiometer output group).</summary>
    [Flags]
    public enum ImportExportOption
    {
        None = 0,
        AudHeadset1 = 1,
        AudHeadset2 = 2,
        AudBone = 4,
        AudInsertMasking = 8,
        All = AudHeadset1 | AudHeadset2 | AudBone | AudInsertMasking
    }

    public static class ImportExportOptionExtensions
    {
        /// <summary>The audiometer outputs of the calibration sets: Headset1 the phones, Headset2 the inserts, Bone,
        /// and the insert masking output.</summary>
        public static IEnumerable<GeneralHardware.Audiometer.OutputTransducer> GetAudiometerOutputs(this ImportExportOption options)
        {
            if ((options & ImportExportOption.AudHeadset1) != 0)
            {
                yield return GeneralHardware.Audiometer.OutputTransducer.PhoneLeft;
                yield return GeneralHardware.Audiometer.OutputTransducer.PhoneRight;
            }
            if ((options & ImportExportOption.AudHeadset2) != 0)
            {
                yield return GeneralHardware.Audiometer.OutputTransducer.InsertLeft;
                yield return GeneralHardware.Audiometer.OutputTransducer.InsertRight;
            }
            if ((options & ImportExportOption.AudBone) != 0)
                yield return GeneralHardware.Audiometer.OutputTransducer.Bone;
            if ((options & ImportExportOption.AudInsertMasking) != 0)
                yield return GeneralHardware.Audiometer.OutputTransducer.MaskingLeft;
        }
    }

    /// <summary>The device's calibration: Save writes it to the device's non-volatile store, Reload reads it back.</summary>
    public interface ICalibrationManager
    {
        void Save();
        void Reload();
        void Import(XmlElement root, ImportExportOption options);
        XmlDocument Export(ImportExportOption options);

        /// <summary>On: the device takes calibration values; off: it works with them.</summary>
        void SetCalibrationMode(bool calibrationModeOn);
    }

    public interface ICalibrationInformation
    {
        DateTime LastCalibrationDate { get; }
        DateTime NextCalibrationDate { get; set; }
    }
}

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public interface IVersionInfo
    {
        Version HardwareVersion { get; }
        Version FirmwareVersion { get; }

        /// <summary>The version of a part of the device (e.g. "Keyboard"), or null when it has none.</summary>
        Version ReadAdditionalVersion(string name);
    }

    public interface IRealTimeClock
    {
        DateTime DateTime { get; set; }
    }
}

namespace ZALNERO.Common.GeneralHardware.Partials
{
    /// <summary>Part of a measurement that works on one of several channels.</summary>
    public interface IChannelSelection
    {
        int ChannelCount { get; }
        int Channel { get; set; }
    }
}

namespace ZALNERO.Common.GeneralHardware.HardwareCalibration
{
    using System.Collections.Generic;
    using ZALNERO.Common.GeneralHardware.Partials;

    /// <summary>DAC calibration of the outputs: per channel an offset and a gain; Level (dB, 0/-60/-120) picks the
    /// DAC point that is output; Stop stores the values.</summary>
    public interface IOutputCalibration : IMeasurement, IChannelSelection
    {
        int Level { get; set; }
        short Offset { get; set; }
        float Gain { get; set; }

        /// <summary>The distortion (THD) setting of the channel.</summary>
        short Thd { get; set; }

        /// <summary>Minimum and maximum of each value, when GetFeatureSupported("Limits").</summary>
        IEnumerable<short> OffsetLimits { get; }
        IEnumerable<short> ThdLimits { get; }
        IEnumerable<float> GainLimits { get; }
        bool GetFeatureSupported(string name);
    }

    public delegate void SoundChangeDelegate(bool soundOn);

    public enum TestSignal
    {
        Undefined,
        StationaryTone,
        PulsedTone,
        SI,
        SI25,
        PT,
        WhiteNoise,
        Sinus,
        FF1,
        FF2,
        Arbitrary
    }

    public enum DirectOutputTransducer
    {
        Off,
        Left,
        Right,
        Bone,
        FreeField,
        LeftInsert,
        RightInsert,
        FreeField1,
        FreeField2
    }

    public enum DirectInputTransducer
    {
        Off
    }

    public delegate void VuMeterDelegate(float level);

    public delegate void FftMultiInputsMeasurementDelegate(double[][] spectra);

    /// <summary>One input channel's attenuator while the attenuator test runs.</summary>
    public interface IInputAttenuator
    {
        /// <summary>The largest damping (dB) the input takes.</summary>
        double MaximumDamping { get; }

        /// <summary>The input's 25 dB boost; null when the input has none.</summary>
        bool? Boost25dB { get; set; }

        /// <summary>The input's damping (dB), 0 to MaximumDamping.</summary>
        double Damping { get; set; }

        /// <summary>Whether the input's spectrum is measured (IAttenuatorTest.NewFft).</summary>
        bool MeasureFft { get; set; }

        /// <summary>The input's level while the test runs.</summary>
        event VuMeterDelegate VuMeterData;
    }

    /// <summary>Why a save of the calibration failed.</summary>
    public enum ErrorCodeSave
    {
        NoError
    }

    /// <summary>Which part of the calibration could not be loaded.</summary>
    public enum CalibrationLoadFailed
    {
        None
    }

    /// <summary>One output channel's attenuator while the attenuator test runs.</summary>
    public interface IOutputAttenuator
    {
        DirectOutputTransducer Output { get; set; }
        TestSignal Signal { get; set; }
        int Frequency { get; set; }
        double AttenuatorLevel { get; set; }
        double CalibrationLevel { get; set; }
        bool ExtentedRange { get; set; }
        bool ToneSwitch { get; set; }
        bool Pulse { get; set; }
        event SoundChangeDelegate SoundChange;
    }

    public interface IAttenuatorTest : IMeasurement
    {
        IOutputAttenuator[] Outputs { get; }
        IEnumerable<TestSignal> SupportedSignals { get; }
        DirectOutputTransducer[] SupportedOutputs { get; }
        IInputAttenuator[] Inputs { get; }

        /// <summary>Hz between the lines of the spectra NewFft gives, while FftActive.</summary>
        double FftFrequencyStep { get; }
        bool FftActive { get; }
        event FftMultiInputsMeasurementDelegate NewFft;

        /// <summary>The operator's monitor and talkback levels (dB), and where the monitor goes (null: no choice).</summary>
        double MonitorLevel { get; set; }
        double TalkBackLevel { get; set; }
        Audiometer.IMonitorOutput MonitorOutput { get; }
    }
}

namespace ZALNERO.Common.GeneralHardware.HardwareCalibration.Test
{
    public interface IFileSystemTest
    {
        bool TestUsbFlashDrive();
        bool TestInternalFlash();
        void FormatInternalFlash();
    }
}
