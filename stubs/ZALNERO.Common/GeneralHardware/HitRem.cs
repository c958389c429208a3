// Stand-in for the HitRem (hearing instrument test and real-ear measurement) interfaces of the maker's
// ZALNERO.Common.GeneralHardware library (not in this repository). Only the members the parts call.
namespace ZALNERO.Common.GeneralHardware.HitRem
{
    /// <summary>A measuring input.</summary>
    public enum InputTransducer
    {
        Off,
        Microphone1,
        PreciseOaeMicrophone,
        ProbeMicrophone,
        AdditionalInput,
        OutputTester
    }
}

namespace ZALNERO.Common.GeneralHardware.HitRem.Calibration
{
    public delegate void MeasuredReferenceLevelDelegate(double level);

    public interface IMicrophoneCalibration : IMeasurement
    {
    }

    public interface IMicrophoneTest : IMeasurement
    {
    }
}

namespace ZALNERO.Common.GeneralHardware.SoundRoom
{
    /// <summary>The noise in the test room, per octave band.</summary>
    public interface IAmbientNoiseMonitor
    {
    }
}
