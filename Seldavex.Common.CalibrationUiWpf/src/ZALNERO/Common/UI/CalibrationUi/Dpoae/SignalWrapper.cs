/*
 * Pairs a signal type with a frequency for display. ToString formats tones as, for example, "Tone
 * 1000 Hz" for frequency 1000, and throws ArgumentException for every other signal type.
 */
using System;
using ZALNERO.Common.GeneralHardware.OAE;

namespace ZALNERO.Common.UI.CalibrationUi.Dpoae
{
    internal class SignalWrapper
    {
        private readonly SignalType signal;
        private readonly int frequency;

        public SignalWrapper(SignalType signal, int frequency)
        {
            this.signal = signal;
            this.frequency = frequency;
        }

        public SignalType Signal
        {
            get { return signal; }
        }

        public int Frequency
        {
            get { return frequency; }
        }

        public override string ToString()
        {
            string format;
            // Only SignalType.Tone has a format here.
            switch (signal)
            {
                case SignalType.Tone:
                    format = "Tone {0} Hz";
                    break;
                default:
                    throw new ArgumentException();
            }
            return string.Format(format, frequency);
        }
    }
}
