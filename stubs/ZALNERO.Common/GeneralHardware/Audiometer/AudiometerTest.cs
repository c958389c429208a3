// Stand-in for more audiometer types of the maker's ZALNERO.Common.GeneralHardware library (not in this repository),
// as the calibration screens call them: the key of a calibration value and the running audiometer. Only the members
// the parts call.
using System;

namespace ZALNERO.Common.GeneralHardware.Audiometer
{
    /// <summary>The audiometer running: the patient's responses while it runs.</summary>
    public interface IAudiometer : IMeasurement
    {
        event Action<PatientResponse> OnPatientResponse;
    }

    /// <summary>The audiometer running: whether the left and the right response is on, told on each change.</summary>
    public interface IAudiometer2 : IMeasurement
    {
        IObservable<bool> LeftPatientResponse { get; }
        IObservable<bool> RightPatientResponse { get; }
    }
}

namespace ZALNERO.Common.GeneralHardware.Audiometer.Calibration
{
    /// <summary>One calibration value: output, signal, frequency and filter. Keys are equal when these are.</summary>
    public sealed class OutputCalibrationKey : IEquatable<OutputCalibrationKey>
    {
        public OutputCalibrationKey(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
        {
            Output = output;
            Signal = signal;
            Frequency = frequency;
            Filter = filter;
        }

        public OutputCalibrationKey(OutputTransducer output, CalibrationInfo info)
            : this(output, info.Signal, info.Frequency, info.Filter)
        {
        }

        public OutputTransducer Output { get; }
        public SignalType Signal { get; }
        public int Frequency { get; }
        public FilterType Filter { get; }

        public bool Equals(OutputCalibrationKey other) =>
            other != null && Output == other.Output && Signal == other.Signal && Frequency == other.Frequency && Filter == other.Filter;

        public override bool Equals(object obj) => Equals(obj as OutputCalibrationKey);

        public override int GetHashCode() => (((int)Output * 397 ^ (int)Signal) * 397 ^ Frequency) * 397 ^ (int)Filter;
    }
}
