// Stand-in for the impedance (tympanometry) interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in
// this repository), as the calibration screens call them. Only the members the parts call.
using System;
using System.Collections.Generic;
using System.IO;

namespace ZALNERO.Common.GeneralHardware.Impedance
{
    /// <summary>The stimulus of an impedance measurement.</summary>
    public enum SignalType
    {
        Tone,
        Click,
        NarrowBand,
        HighPass,
        LowPass,
        Natural,
        Adjust1kHz,
        AutomaticMeasurement,
        ContralateralTest,
        Cosine,
        FrequencyInterval,
        Manual,
        NoiseLevel,
        TrueAuxSignal,
        US1MHz,
        USCustom
    }

    public enum TympPumpSpeed
    {
        VeryFast,
        VerySlow,
        Slow,
        Normal,
        Fast
    }
}

namespace ZALNERO.Common.GeneralHardware.Impedance.Calibration
{
    using ZALNERO.Common.GeneralHardware.Auxiliary;

    /// <summary>The impedance outputs; 0 is none (Transducer Calibration takes the default value as no selection).</summary>
    public enum OutputTransducer
    {
        B2H = 1,
        DD45,
        TDH49
    }

    public enum TransducerType
    {
        Unknown,
        Absent,
        Custom,
        Ta13,
        B81,
        Et3a
    }

    /// <summary>The standard's values for one signal and frequency of an impedance output.</summary>
    public class CalibrationInfo
    {
        public SignalType Signal { get; set; }
        public int Frequency { get; set; }
        public double HlSplConversion { get; set; }
        public double MaxLevelHL { get; set; }
        public double MaxLevelSPL => MaxLevelHL + HlSplConversion;
    }

    public interface IImpedanceStandard
    {
        IList<CalibrationInfo> GetCalibrationInfos(TransducerType transducerType, OutputTransducer outputTransducer);
        IEnumerable<int> GetFrequencies(OutputTransducer outputTransducer, TransducerType transducerType, SignalType signalType);
    }

    public interface IImpedanceSetup
    {
        IEnumerable<OutputTransducer> SupportedOutputs { get; }
        TransducerType this[OutputTransducer outputTransducer] { get; }
        void SetDefaultCalibrations(OutputTransducer outputTransducer);
    }

    /// <summary>Calibration of an impedance output, as IAudiometerCalibration is of an audiometer output.</summary>
    public interface ITransducerCalibration : IMeasurement
    {
        OutputTransducer Output { get; set; }
        SignalType Signal { get; set; }
        int Frequency { get; set; }
        double CalibrationLevel { get; set; }
        double CalibrationValue { get; set; }
        double MinCalibrationValue { get; }
        double MaxCalibrationValue { get; }
        void UpdateConfiguration();
    }

    /// <summary>How a volume calibration ended; UnCompleet (= MoreMeasurementNeeded) asks for another cavity.</summary>
    public enum CalibrationResult
    {
        Ok,
        Error,
        MoreMeasurementNeeded,
        UnCompleet = MoreMeasurementNeeded
    }

    public enum SensorType
    {
        SensorA,
        SensorB,
        Probe,
        ShoulderBox
    }

    public interface IPressureCalibration : IMeasurement
    {
        IEnumerable<SensorType> SupportedSensors { get; }
        SensorType SensorType { get; set; }

        /// <summary>daPa: 0 or -200.</summary>
        int CalibrationPressure { get; set; }
        event Action<SensorType, double> PressureCalibrationResult;
        event EndMeasurementDelegate EndMeasurement;
    }

    public interface IPressureTest : IMeasurement
    {
        double DesiredPressure { get; set; }
        TympPumpSpeed PumpSpeed { get; set; }
        bool UseExpansionChamber { get; set; }
        void Ventilate();
        event Action<double> NewMeasurement;
    }

    public enum Coupler
    {
        Coupler711
    }

    public interface IProbeSpeakerCalibration : IMeasurement
    {
        int Frequency { get; set; }
        double CalibrationValue { get; set; }
        double CalibrationLevel { get; }
        Coupler Coupler { get; set; }
        void CalculateGain();
        void UpdateConfiguration();
        event Action<float> ProbeMichrophoneResult;
        event Action<ErrorRange, double> ProbeMichrophoneGainOutOfRange;
        event Action<ErrorRange, double> CalibrationValueRangeChanged;
    }

    public enum CavitySize
    {
        Size200,
        Size500,
        Size2000,
        Size5000
    }

    public interface IVolumeCalibration : IMeasurement
    {
        CavitySize CavitySize { get; set; }
        int Frequency { get; set; }
        event Action<CalibrationResult> CalibrationComplete;
        event Action<float> VolumeCalibrationResult;
        event EndMeasurementDelegate EndMeasurement;
    }

    public interface IVolumeCalibration2 : IMeasurement
    {
        /// <summary>Goes on with the next cavity after CalibrationPaused.</summary>
        void Continue();
        event Action<CalibrationResult> CalibrationComplete;
        event Action<double> CalibrationPaused;
        event Action<double, int, double> VolumeCalibrationResult;
        event EndMeasurementDelegate EndMeasurement;
    }

    public interface IVolumeCalibrationSingleCavity : IMeasurement
    {
        event Action<double, CalibrationResult> CalibrationComplete;
        event EndMeasurementDelegate EndMeasurement;
    }

    public enum ProbeStatus
    {
        Good,
        TooHigh,
        TooLow,
        TooFar,
        NotSeated,
        NotDefined
    }

    public interface IVolumeTest : IMeasurement
    {
        int Frequency { get; set; }
        bool GetFeatureSupported(string name);
        event Action<double, double, ProbeStatus> EarVolumeMeasurement;
        event Action<double> PhaseMeasurement;
    }

    /// <summary>A point of a wideband error curve.</summary>
    public struct Point2D
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>The errors of the wideband calibration for one probe tip size.</summary>
    public class WidebandResult
    {
        public double MaxError { get; set; }
        public IEnumerable<IEnumerable<Point2D>> Errors { get; set; }
    }

    public interface IWideBandCalibration2 : IMeasurement
    {
        double Temperature { get; set; }
        double Altitude { get; set; }
        double MaxAcceptableError { get; }
        int MinTemperature { get; }
        int MaxTemperature { get; }
        int MinAltitude { get; }
        int MaxAltitude { get; }

        /// <summary>The tube to place the probe in next (0 the first).</summary>
        int Tube { get; }
        bool IsSuccess { get; }
        WidebandResult InfantResult { get; }
        WidebandResult AdultResult { get; }
        void Reset();
        void Continue();
        event EndMeasurementDelegate EndMeasurement;
        event Action<string> OnUpdateStatus;
        event Action CalibrationPaused;
    }

    public enum AltitudeUnit
    {
        Meter,
        Feet
    }

    public interface IAltitudeSetup
    {
        AltitudeUnit AltitudeUnit { get; set; }
        int CalibrationAltitude { get; set; }
        int UsageAltitude { get; set; }
    }
}

namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    /// <summary>Files the device keeps, by their number.</summary>
    public interface IDataManagement
    {
        Stream ReadFile(int fileId);
    }

    /// <summary>Saves the device's display to its file of the display image.</summary>
    public interface ISaveDisplay
    {
        void Save();
        void SetPcControledMode(bool pcControlled);
    }
}
