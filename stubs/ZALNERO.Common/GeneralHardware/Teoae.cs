// Stand-in for the OAE interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in this repository)
// that the calibration screens call. Only the members the parts call.
using System;

namespace ZALNERO.Common.GeneralHardware.OAE
{
    public enum SignalType
    {
        Tone
    }
}

namespace ZALNERO.Common.GeneralHardware.TEOAE.Calibration
{
    using ZALNERO.Common.GeneralHardware.Auxiliary;

    public enum SignalType
    {
        Tone,
        Click
    }

    /// <summary>Calibration of the TEOAE probe: the probe speaker's value per signal and the microphone's gain.</summary>
    public interface ITeoaeCalibration : IMeasurement
    {
        SignalType Signal { get; set; }
        double MinGain { get; }
        double MaxGain { get; }
        double Gain { get; }
        double CalibrationValue { get; set; }
        double CalibrationLevel { get; }
        void CalculateGain();
        event Action<ErrorRange, double> ProbeMichrophoneGainOutOfRange;

        /// <summary>The probe microphone's gain, measured while the calibration runs.</summary>
        event Action<double> ProbeMichrophoneResult;
    }
}
