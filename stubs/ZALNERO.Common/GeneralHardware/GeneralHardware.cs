// Stand-in for the maker's ZALNERO.Common.GeneralHardware library (not in this repository): the device-independent
// interfaces a calibration program talks to. Only the members the parts call.
using System;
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
        bool Connected { get; }
        bool Connect(long serial);
        void Disconnect();
        string ProductName { get; }
        T GetInterface<T>();
        T CreateMeasurement<T>();
        bool GetFeatureSupported(string feature);
        event ConnectionLostDelegate ConnectionLost;
    }

    public interface IMeasurement
    {
        bool Running { get; }
        void Start();
        void Stop();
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

    /// <summary>The device's calibration: Save writes it to the device's non-volatile store, Reload reads it back.</summary>
    public interface ICalibrationManager
    {
        void Save();
        void Reload();
        void Import(XmlElement root, ImportExportOption options);
        XmlDocument Export(ImportExportOption options);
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
    }

    public delegate void SoundChangeDelegate(bool soundOn);

    public enum TestSignal
    {
        Undefined,
        StationaryTone,
        PulsedTone
    }

    public enum DirectOutputTransducer
    {
        Off,
        Left,
        Right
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
