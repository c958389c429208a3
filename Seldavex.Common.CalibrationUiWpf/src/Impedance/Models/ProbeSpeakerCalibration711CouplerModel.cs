/*
 * Runs a probe speaker calibration at a fixed 226 Hz on the 711 coupler for binding. The
 * constructor configures and starts the measurement and loads its stored value and level. After
 * that, edits to Adjust are written back, and each microphone result is shown as Gain.
 */
namespace Seldavex.Common.CalibrationUiWpf.Impedance.Models
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using ZALNERO.Common.CommonTools.MvvmTools;
    using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

    internal sealed class ProbeSpeakerCalibration711CouplerModel : INotifyPropertyChanged, IDisposable
    {
        private const int Frequency = 226;

        private readonly IProbeSpeakerCalibration measurement;

        private double adjust;
        private double gain;

        /// <summary>
        /// Starts as an empty delegate, so OnPropertyChanged can invoke it without a null check.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        public ProbeSpeakerCalibration711CouplerModel(IProbeSpeakerCalibration measurement)
        {
            this.measurement = measurement;
            // Frequency, result handler and coupler are all set before Start, so the first result
            // is already routed to Gain.
            measurement.Frequency = Frequency;
            measurement.ProbeMichrophoneResult += OnProbeMichrophoneResult;
            measurement.Coupler = Coupler.Coupler711;
            measurement.Start();
            Adjust = measurement.CalibrationValue;
            SplLevel = measurement.CalibrationLevel;
            // Subscribed after the stored value is loaded into Adjust. Later changes to Adjust are
            // sent back as the measurement's calibration value.
            this.Subscribe(() => Adjust, AdjustChanged, true);
        }

        public double Adjust
        {
            get
            {
                return adjust;
            }
            set
            {
                if (value.Equals(adjust))
                {
                    return;
                }
                adjust = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Read once from the measurement in the constructor and never refreshed.
        /// </summary>
        public double SplLevel { get; }

        public double Gain
        {
            get
            {
                return gain;
            }
            set
            {
                if (value.Equals(gain))
                {
                    return;
                }
                gain = value;
                OnPropertyChanged();
            }
        }

        public void CalculateGain()
        {
            measurement.CalculateGain();
        }

        private void AdjustChanged(double value)
        {
            measurement.CalibrationValue = value;
        }

        private void OnProbeMichrophoneResult(float value)
        {
            Gain = value;
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Replacing the handlers with an empty delegate drops every binding listener at once, and
        /// unhooking the result handler keeps later results from changing Gain.
        /// </summary>
        public void Dispose()
        {
            PropertyChanged = delegate { };
            measurement.ProbeMichrophoneResult -= OnProbeMichrophoneResult;
        }
    }
}
