// Stand-in for the HitRem calibration interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in this
// repository) that the calibration screens call: couplers, loops, microphones, tubes, pre-recorded data and the
// battery simulator. Only the members the parts call.
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.HitRem
{
    /// <summary>An output of a hearing instrument test box.</summary>
    public enum OutputTransducer
    {
        Unknown,
        Eagle,
        Tbs25,
        Tbs10NormalLevel,
        Tbs10HighLevel,
        Telephone,
        External1,
        External2,
        TubeLeft,
        TubeRight
    }
}

namespace ZALNERO.Common.GeneralHardware.HitRem.Calibration
{
    public delegate void SweepMeasurementDelegate(int frequency, double referenceLevel, double measuredLevel);

    public interface ICouplerCalibration : IMeasurement
    {
        IList<int> Frequencies { get; }
        double[] CalibrationCurve { get; set; }
        OutputTransducer OutputTransducer { get; set; }
        InputTransducer RefenceTransducer { get; set; }
        InputTransducer MeasuringTransducer { get; set; }
        event SweepMeasurementDelegate NewMeasurement;
        event EndMeasurementDelegate EndMeasurement;
    }

    public interface ILoopCalibration : IMeasurement
    {
        InputTransducer InputTransducer { get; set; }
        short CalibrationValue { get; set; }
    }

    public interface IPreRecordedDataCalibration : IMeasurement
    {
        IList<int> Frequencies { get; }
        int StopFrequency { get; }
        InputTransducer InputTransducer { get; set; }
        double[] PreRecordedData { get; }
        void DeletePreRecordedData();
        event SweepMeasurementDelegate NewSweepMeasurement;
        event EndMeasurementDelegate EndMeasurement;
    }

    public interface ITubeCalibration : IMeasurement
    {
        IList<int> Frequencies { get; }
        int StopFrequency { get; }
        double[] CalibrationCurve { get; }
        bool IsLocalData { get; }
        void DeleteLocalData();
        void Save();
        OutputTransducer OutputTransducer { get; set; }
        InputTransducer RefenceTransducer { get; set; }
        InputTransducer MeasuringTransducer { get; set; }
        event SweepMeasurementDelegate NewMeasurement;
        event EndMeasurementDelegate EndMeasurement;
    }

    /// <summary>The battery simulator: a test voltage into a test impedance, and the current measured.</summary>
    public interface IBatterySimulatorCalibration : IMeasurement
    {
        double TestVoltage { get; set; }
        double TestImpedance { get; set; }
        short VoltageOffset { get; set; }
        float VoltageGain { get; set; }
        short CurrentOffset { get; set; }
        float CurrentGain { get; set; }
        double[] CurrentOffsetLimits { get; }
        double[] CurrentGainLimits { get; }
        event Action<int, double> BatteryCurrent;
    }
}
