/*
 * Drives a single-cavity volume calibration for binding. The probe status sets whether a
 * measurement can start, and Start runs one on a worker task. IsEnabled serves as both the enable
 * flag and the busy flag. Completion events set the measured value and a result message, and the
 * end of a measurement enables the control again while the probe is still in.
 */
namespace Seldavex.Common.CalibrationUiWpf.Impedance.Models
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using ZALNERO.Common.CommonTools.MvvmTools;
    using ZALNERO.Common.GeneralHardware.Auxiliary;
    using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
    using Properties;

    internal sealed class VolumeCalibrationSingleCavityModel : INotifyPropertyChanged
    {
        private readonly IVolumeCalibrationSingleCavity volumeCalibration;
        /// <summary>
        /// Called at each accepted Start, before the measurement begins.
        /// </summary>
        private readonly Action valuesChangedAction;
        private readonly object startLock = new object();

        private double measuredValue;
        private bool isEnabled;
        private string message;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = delegate { };

        public VolumeCalibrationSingleCavityModel(IVolumeCalibrationSingleCavity volumeCalibration, IProbeShoulderBoxStatus probeShoulderBoxStatus, Action valuesChangedAction)
        {
            this.volumeCalibration = volumeCalibration;
            this.valuesChangedAction = valuesChangedAction;

            // Two handlers on one event: the first stores the value and the second shows the
            // result text, in the order they were added.
            volumeCalibration.CalibrationComplete += (calibrationValue, _) => { MeasuredValue = calibrationValue; };
            volumeCalibration.CalibrationComplete += (_, calibrationResult) => { Message = GetResultText(calibrationResult); };
            // Re-enables after every measurement, whatever its result, while the probe is in.
            volumeCalibration.EndMeasurement += _ => { IsEnabled = probeShoulderBoxStatus.ProbeStatusOn; };

            probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += ProbeStatusChanged;
            // Takes the current probe state at once, so the control starts disabled when no probe
            // is present.
            IsEnabled = probeShoulderBoxStatus.ProbeStatusOn;
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (value == isEnabled)
                {
                    return;
                }
                isEnabled = value;
                OnPropertyChanged();
            }
        }

        public double MeasuredValue
        {
            get
            {
                return measuredValue;
            }
            set
            {
                if (value.Equals(measuredValue))
                {
                    return;
                }
                measuredValue = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                if (value == message)
                {
                    return;
                }
                message = value;
                OnPropertyChanged();
            }
        }

        public void Start()
        {
            Task.Run(() =>
                {
                    // IsEnabled doubles as the busy flag. It is cleared before Start, so later
                    // calls return early until EndMeasurement sets it back. The lock keeps two
                    // quick calls from both passing the check.
                    lock (startLock)
                    {
                        if (!IsEnabled)
                        {
                            return;
                        }

                        // Runs inside the lock and before IsEnabled is cleared, so the callback
                        // still sees the model as enabled.
                        valuesChangedAction();

                        IsEnabled = false;
                    }
                    // Called outside the lock, so a slow Start does not block other calls, which
                    // now return early.
                    volumeCalibration.Start();
                });
        }

        /// <summary>
        /// Removing the probe shows a message and disables Start. Inserting it clears the message.
        /// Only the probe flag is read.
        /// </summary>
        private void ProbeStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn)
        {
            Message = probeStatusOn ? "" : Properties.Resources.ProbeRemoved;
            IsEnabled = probeStatusOn;
        }

        /// <summary>
        /// The three known results map to fixed English texts; any other value throws.
        /// </summary>
        private static string GetResultText(CalibrationResult calibrationResult)
        {
            switch (calibrationResult)
            {
                case CalibrationResult.Ok:
                    return "Calibration complete";
                case CalibrationResult.Error:
                    return "Calibration error, please try again";
                case CalibrationResult.UnCompleet:
                    return "Calibration incomplete";
                default:
                    throw new ArgumentOutOfRangeException(nameof(calibrationResult));
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
