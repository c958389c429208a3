// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the list entries of the audiometer pages (003's WPF
// Audiometer/SignalWrapper and its signal, filter and output texts are the guide).
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.UI.CalibrationUi.Audiometer
{
    /// <summary>One signal of a transducer as the standard gives it; shows as e.g. "Tone 1000 Hz".</summary>
    public sealed class SignalWrapper
    {
        private readonly bool linearized;

        public SignalWrapper(CalibrationInfo info, bool linearized)
        {
            Info = info;
            this.linearized = linearized;
        }

        public CalibrationInfo Info { get; }
        public SignalType Signal => Info.Signal;
        public int Frequency => Info.Frequency;
        public FilterType Filter => Info.Filter;

        public string Text
        {
            get
            {
                // The filter is named only where one applies; on a linearized transducer it is marked as such.
                string filter = Filter == FilterType.Off ? "" : " (" + Filter + (linearized ? ", linearized" : "") + ")";
                switch (Signal)
                {
                    case SignalType.Tone: return $"Tone {Frequency} Hz";
                    case SignalType.Warble: return $"Warble tone {Frequency} Hz";
                    case SignalType.Narrow: return $"Narrowband noise {Frequency} Hz";
                    case SignalType.Crescendo: return "Crescendo" + filter;
                    case SignalType.NarrowCrescendo: return "Narrow crescendo" + filter;
                    default: return "Speech" + filter;
                }
            }
        }

        public override string ToString() => Text;
    }

    /// <summary>A list entry: a value with its display text.</summary>
    internal sealed class Choice<T>
    {
        public Choice(T value, string text)
        {
            Value = value;
            Text = text;
        }

        public T Value { get; }
        public string Text { get; }
        public override string ToString() => Text;

        public static string OutputName(OutputTransducer output)
        {
            switch (output)
            {
                case OutputTransducer.PhoneRight: return "Right phone";
                case OutputTransducer.PhoneLeft: return "Left phone";
                case OutputTransducer.InsertRight: return "Right insert phone";
                case OutputTransducer.InsertLeft: return "Left insert phone";
                case OutputTransducer.Bone: return "Bone conductor";
                default: return output.ToString();
            }
        }
    }
}
