using System;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// Converts frequencies, signals, outputs and monitor channels to the codes the device takes.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        /// The device's frequencies, by index: the audiometric ones, then the high frequencies.
        /// </summary>
        private static readonly int[] Frequencies =
            { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };

        /// <summary>
        /// The index of a frequency. A signal without a frequency (0 Hz, the noises) takes index 0.
        /// </summary>
        public static ushort GetFrequencyIndex(int frequency)
        {
            if (frequency == 0)
                return 0;
            var index = Array.IndexOf(Frequencies, frequency);
            if (index < 0)
                throw new ArgumentOutOfRangeException(nameof(frequency), frequency, "The device has no such frequency.");
            return (ushort)index;
        }

        public static int GetFrequency(int index)
        {
            return Frequencies[index];
        }

        public static HardwareSignal ConvertSignal(SignalType signalType)
        {
            switch (signalType)
            {
                case SignalType.PureTone: return HardwareSignal.PureTone;
                case SignalType.WarbleTone: return HardwareSignal.WarbleTone;
                case SignalType.Narrow: return HardwareSignal.NarrowBand;
                case SignalType.Crescendo: return HardwareSignal.WhiteNoise;
                case SignalType.NarrowCrescendo: return HardwareSignal.SpeechNoise;
                case SignalType.Speech: return HardwareSignal.SpeechCalib;
                default: return HardwareSignal.Off;
            }
        }

        /// <summary>
        /// The attenuator test's signals: the speech inputs, the tones, white noise, and the two
        /// external (CD) inputs that feed the free field outputs.
        /// </summary>
        public static HardwareSignal ConvertSignal(TestSignal testSignal)
        {
            switch (testSignal)
            {
                case TestSignal.SI: return HardwareSignal.SpeechCalib;
                case TestSignal.SI25: return HardwareSignal.SpeechNoise;
                case TestSignal.PT: return HardwareSignal.PureTone;
                case TestSignal.Sinus: return HardwareSignal.SinusiodalGenerator;
                case TestSignal.WhiteNoise: return HardwareSignal.WhiteNoise;
                case TestSignal.FF1: return HardwareSignal.CD1;
                case TestSignal.FF2: return HardwareSignal.CD2;
                case TestSignal.Arbitrary: return HardwareSignal.TalkForward;
                default: return HardwareSignal.Off;
            }
        }

        /// <summary>
        /// The signal code with the filter bits: a linearised filter adds LinearFilterBit, an
        /// unweighted linearised (equivalent free field) filter adds EquFfBits.
        /// </summary>
        public static short ConvertSignalFilter(SignalType signalType, FilterType filterType)
        {
            var code = (short)ConvertSignal(signalType);
            switch (filterType)
            {
                case FilterType.Linearized: return (short)(code | (short)HardwareSignal.LinearFilterBit);
                case FilterType.UnweightedLinearized: return (short)(code | (short)HardwareSignal.EquFfBits);
                default: return code;
            }
        }

        /// <summary>
        /// The index of an output in the device's plug states (0 right phone, 1 left phone); null
        /// for an output without a plug state.
        /// </summary>
        public static int? ConvertOutputToIndex(OutputTransducer outputTransducer)
        {
            switch (outputTransducer)
            {
                case OutputTransducer.PhoneRight: return 0;
                case OutputTransducer.PhoneLeft: return 1;
                default: return null;
            }
        }

        /// <summary>
        /// The device's monitor channel: 1 left, 2 right.
        /// </summary>
        public static short Convert(MonitorOutput monitorOutput)
        {
            return monitorOutput == MonitorOutput.Left ? (short)1 : (short)2;
        }
    }
}
