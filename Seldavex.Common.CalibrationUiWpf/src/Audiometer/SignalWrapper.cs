/*
 * Wraps one calibration entry for display, copying its signal, frequency and filter at
 * construction and building a label that gets a trailing asterisk while the entry is marked.
 * Changing the mark raises notifications for both the mark and the label, so bound views refresh;
 * the copied values also build output calibration keys per transducer.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Seldavex.Common.CalibrationUiWpf.Extentions;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    public sealed class SignalWrapper : INotifyPropertyChanged
    {
        private bool isMarked;

        /// <summary>
        /// Passed to the filter's text formatting and fixed for the wrapper's lifetime.
        /// </summary>
        private readonly bool linearized;

        /// <summary>
        /// Starts with an empty handler, so raising the event needs no null check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public SignalWrapper(CalibrationInfo info, bool linearized)
        {
            Info = info;
            Signal = info.Signal;
            Frequency = info.Frequency;
            Filter = info.Filter;
            this.linearized = linearized;
        }

        public CalibrationInfo Info { get; }

        public SignalType Signal { get; }

        public int Frequency { get; }

        public FilterType Filter { get; }

        public bool IsMarked
        {
            get { return isMarked; }
            set
            {
                // Setting an unchanged value raises no notifications.
                if (value == isMarked)
                    return;

                isMarked = value;
                OnPropertyChanged();
                // Text depends on IsMarked, so it is announced separately; otherwise bindings to
                // Text would keep the old asterisk.
                OnPropertyChanged("Text");
            }
        }

        public OutputCalibrationKey CreateCalibrationKey(OutputTransducer outputTransducer)
        {
            return new OutputCalibrationKey(outputTransducer, Signal, Frequency, Filter);
        }

        public override string ToString()
        {
            return Text;
        }

        public string Text
        {
            get
            {
                return Signal.GetText(Frequency, Filter.GetText(linearized)) +
                        (IsMarked ? "*" : "");
            }
        }

        /// <summary>
        /// CallerMemberName fills in the caller's name, so IsMarked's setter reports "IsMarked".
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
