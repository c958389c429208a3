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
        OutputTester,
        ActiveMic,
        Microphone,
        Eagle,
        LeftRef,
        RightRef,
        CalibrationCheckLeftEar,
        CalibrationCheckRightEar,
        LoopFlatFrequencyPlugin,
        LoopTestbox,
        LoopTmfsPlugin,
        MicrophoneAuxiliarySocket1,
        MicrophoneAuxiliarySocket2,
        MicrophoneBkPremCoupler,
        MicrophoneBkPremRefFree,
        MicrophoneInsituLeftRef,
        MicrophoneInsituRightRef,
        MicrophonePreRecordedInsituLeft,
        MicrophonePreRecordedInsituRight,
        MicrophonePreRecordedSplLeft,
        MicrophonePreRecordedSplRight,
        MicrophoneRoomMonitoring,
        MicrophoneTestboxCoupler2,
        MicrophoneTestboxReference,
        TubeLeftInsitu,
        TubeLeftSpl,
        TubeRightInsitu,
        TubeRightSpl
    }
}

namespace ZALNERO.Common.GeneralHardware.HitRem.Calibration
{
    public delegate void MeasuredReferenceLevelDelegate(double level);

    public interface IMicrophoneCalibration : IMeasurement
    {
        InputTransducer InputTransducer { get; set; }

        /// <summary>The calibrator's frequency (Hz).</summary>
        int Frequency { get; set; }

        /// <summary>The input's calibration (dB) as the device keeps it.</summary>
        double CalibrationLevel { get; set; }

        /// <summary>The calibrator's level (dB SPL) as the input measures it.</summary>
        event MeasuredReferenceLevelDelegate MeasuredReferenceLevel;
    }

    public interface IMicrophoneTest : IMeasurement
    {
        InputTransducer[] SupportedTransducers { get; }
        InputTransducer InputTransducer { get; set; }
        bool? IsGainOn { get; set; }
        event System.Action<double> MeasuredValue;
    }
}

namespace ZALNERO.Common.GeneralHardware.SoundRoom
{
    /// <summary>The noise in the test room, per octave band.</summary>
    public interface IAmbientNoiseMonitor
    {
        /// <summary>The levels (dB SPL) of the octave bands.</summary>
        event System.Action<double[]> NewAmbientNoiseData;
        void Start();
        void Stop();
    }
}
