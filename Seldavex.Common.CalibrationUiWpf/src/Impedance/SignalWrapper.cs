/*
 * Pairs an impedance signal type with a frequency, can carry the calibration entry the pair came
 * from, and turns the pair into a display label. Text and ToString give the same label, so list
 * bindings and string conversions show identical text.
 */
using System;
using ZALNERO.Common.GeneralHardware.Impedance;
using Calibration = ZALNERO.Common.GeneralHardware.Impedance.Calibration;
namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    class SignalWrapper
    {
        readonly SignalType signal;
        readonly int frequency;

        public SignalWrapper(SignalType signal, int frequency)
        {
            this.signal = signal;
            this.frequency = frequency;
        }

        /// <summary>
        /// Copies signal and frequency from the calibration entry. Only this constructor sets Info,
        /// so a wrapper built from a bare signal and frequency keeps Info null.
        /// </summary>
        public SignalWrapper(Calibration.CalibrationInfo info) : this(info.Signal, info.Frequency)
        {
            this.Info = info;
        }

        public SignalType Signal
        {
            get
            {
                return signal;
            }
        }

        public int Frequency
        {
            get
            {
                return frequency;
            }
        }

        public Calibration.CalibrationInfo Info
        {
            get;
            private set;
        }

        public string Text
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Tone and NarrowBand labels include the frequency, e.g. Tone at 1000 gives "Tone 1000
        /// Hz"; the other labelled types ignore it. The types grouped before break, and any value
        /// not listed, reach the ArgumentException, so reading Text for them throws as well.
        /// </summary>
        public override string ToString()
        {
            switch (signal)
            {
                case SignalType.Adjust1kHz: return string.Format("1kHz adjustment", frequency);
                case SignalType.AutomaticMeasurement:
                case SignalType.ContralateralTest:
                case SignalType.Cosine:
                case SignalType.FrequencyInterval:
                case SignalType.Manual:
                case SignalType.NoiseLevel:
                case SignalType.TrueAuxSignal: break;

                case SignalType.Tone: return string.Format("Tone {0} Hz", frequency);
                case SignalType.NarrowBand: return string.Format("Narrowband noise {0} Hz", frequency);

                case SignalType.LowPass: return string.Format("Low pass", frequency);
                case SignalType.HighPass: return string.Format("High pass", frequency);

                case SignalType.Natural: return string.Format("Wide band", frequency);
                case SignalType.Click: return string.Format("Click", frequency);
            }
            throw new ArgumentException();
        }
    }
}
