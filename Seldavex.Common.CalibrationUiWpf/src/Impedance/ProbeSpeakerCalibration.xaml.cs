/*
 * Runs the probe speaker calibration: the user steps through a fixed list of standard frequencies,
 * adjusts a calibration value for each and has the microphone gain calculated. Activate creates
 * the measurement through the calibration controller and fills the frequency list, and selecting a
 * frequency starts or reconfigures the measurement. The measurement's events report the gain, gain
 * out of range and the valid value range, and each is handed to the UI thread. The probe status is
 * watched, so the control disables while the probe is off and resumes or completes the calibration
 * when it comes back on.
 */
#region Using directives

using System;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Properties;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    public partial class ProbeSpeakerCalibration : ICalibrationControl, IShortcutControl
    {
        private readonly CalibrationController calibrationController = new CalibrationController();
        /// <summary>
        /// The label's initial markup content is kept as the format string for the calibration
        /// level.
        /// </summary>
        private readonly string calibrationLevelText;
        /// <summary>
        /// Offered in the combo box in this order, which is also the navigation order; the first,
        /// 226, is selected on activation.
        /// </summary>
        private static readonly int[] StandardFrequencies = new[] { 226, 678, 800, 1000, 1300, 2000 };
        private IProbeSpeakerCalibration measurement;
        /// <summary>
        /// Set while the adjust control is filled from the measurement, so OnAdjustValueChanged
        /// does not write the same value back.
        /// </summary>
        private bool updating;
        private IProbeShoulderBoxStatus probeShoulderBoxStatus;
        /// <summary>
        /// Kept while active, so a probe switched on later can create the measurement that an
        /// activation with the probe off skipped.
        /// </summary>
        private IGeneralHardware hardware;

        public event ValuesChangedDelegate ValuesChanged = () => { };

        public ProbeSpeakerCalibration()
        {
            InitializeComponent();
            calibrationController.RegisterAutoSelectComboBoxes(adjustControlAdjust, comboBoxFrequency);
            calibrationLevelText = labelCalibrationLevel.Content.ToString();
        }

        #region Implementation of ICalibrationControl

        /// <summary>
        /// Stai acquisizione.
        /// </summary>
        public void Activate(IGeneralHardware hardware)
        {
            // A second activation while the measurement runs does nothing.
            if (measurement != null && measurement.Running) return;
            this.hardware = hardware;
            probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
            // Without a status interface activation continues as if the probe were on.
            if (probeShoulderBoxStatus != null)
            {
                // Removing before adding keeps the status handler attached only once over repeated
                // activations.
                probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= Setup_ProbeShoulderBoxStatusChanged;
                probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += Setup_ProbeShoulderBoxStatusChanged;
                var enabled = probeShoulderBoxStatus.ProbeStatusOn;
                IsEnabled = enabled;
                if (!enabled) return;
            }
            measurement = calibrationController.Activate<IProbeSpeakerCalibration>(hardware);
            measurement.ProbeMichrophoneResult += OnMicrophoneResult;
            measurement.ProbeMichrophoneGainOutOfRange += OnMicrophoneGainOutOfRangeDelegate;
            measurement.CalibrationValueRangeChanged += OnCalibrationValueRangeChanged;
            adjustControlAdjust.Focus();
            // The list is rebuilt on each activation; selecting index 0 lets the selection-changed
            // handler apply 226 and start the measurement.
            comboBoxFrequency.Items.Clear();
            foreach (var frequency in StandardFrequencies)
                comboBoxFrequency.Items.Add(frequency);
            comboBoxFrequency.SelectedIndex = 0;
        }

        /// <summary>
        /// Stato idle.
        /// </summary>
        public void Deactivate()
        {
            // Clearing hardware as well means a status event arriving after this cannot
            // re-activate the control.
            if (probeShoulderBoxStatus != null)
                probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= Setup_ProbeShoulderBoxStatusChanged;
            if (measurement != null)
            {
                measurement.ProbeMichrophoneResult -= OnMicrophoneResult;
                measurement.ProbeMichrophoneGainOutOfRange -= OnMicrophoneGainOutOfRangeDelegate;
            }
            calibrationController.Deactivate();
            measurement = null;
            hardware = null;
        }

        #endregion


        public void Navigate(bool goForward)
        {
            // With the probe off since activation there is no measurement and no frequency yet.
            if (measurement == null) return;
            // Gain is calculated for the current frequency before the selection moves forward or
            // back.
            CalculateGain();
            CalibrationController.Navigate(goForward, comboBoxFrequency);
        }

        public void AdjustChange(int step)
        {
            // Each step changes the calibration value by 0.1, e.g. step -3 lowers it by 0.3.
            adjustControlAdjust.Value += (0.1 * step);
        }

        public override string ToString()
        {
            return "Probe Tone Speaker";
        }

        /// <summary>
        /// Calcola gain.
        /// </summary>
        private void CalculateGain()
        {
            measurement.CalculateGain();
            // Listeners are told only after the gain has been recalculated.
            ValuesChanged();
        }

        /// <summary>
        /// Metodo handler evento frequencyChanged.
        /// </summary>
        private void OnFrequencyChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns on a cleared selection, including the reset to -1 below, and when there is
            // no measurement.
            if (comboBoxFrequency.SelectedItem == null || measurement == null) return;
            measurement.Frequency = (int)comboBoxFrequency.SelectedItem;
            try
            {
                // The first selection starts the measurement; later ones reconfigure the running
                // one for the new frequency.
                if (!measurement.Running)
                    measurement.Start();
                else
                    measurement.UpdateConfiguration();

                // The value read from the measurement is shown with updating set, so the change
                // handler ignores it.
                updating = true;
                adjustControlAdjust.Value = measurement.CalibrationValue;
                updating = false;
                labelCalibrationLevel.Content = string.Format(calibrationLevelText, measurement.CalibrationLevel);

            }
            catch (NotCalibratedException)
            {
                // Without a calibrated maximum the measurement stops and the selection is cleared;
                // the handler re-entered by clearing returns at once.
                measurement.Stop();
                MessageBoxMaster.Show("Custom max value not set up for this transducer.");
                comboBoxFrequency.SelectedIndex = -1;
            }
            catch (ArgumentOutOfRangeException exception)
            {
                // Out-of-range arguments are only reported; the measurement is left as it is.
                MessageBoxMaster.Show(exception.Message);
            }
            adjustControlAdjust.Focus();
        }

        /// <summary>
        /// Metodo handler evento valueChanged dell'adjustControlAdjust.
        /// </summary>
        private void OnAdjustValueChanged(object sender, EventArgs e)
        {
            if (updating || measurement == null || !measurement.Running) return;
            var selectedValue = adjustControlAdjust.Value;
            // Differences under 1e-6 count as no change, so neither a write nor ValuesChanged
            // happens.
            if (Math.Abs(selectedValue - measurement.CalibrationValue) < 1e-6) return;
            measurement.CalibrationValue = selectedValue;
            ValuesChanged();
        }

        /// <summary>
        /// Metodo handler evento probeMichrophoneResult.
        /// </summary>
        private void OnMicrophoneResult(float gain)
        {
            // Measurement events may arrive off the UI thread, so the meter is set through the
            // dispatcher.
            Dispatcher?.BeginInvoke(new Action(() => meterControlGain.Value = gain));
        }

        /// <summary>
        /// Metodo handler evento calibrationValueRangeChanged.
        /// </summary>
        private void OnCalibrationValueRangeChanged(ErrorRange errorRange, double limit)
        {
            Dispatcher?.BeginInvoke(new Action(() =>
            {
                // The range limit is kept in Tag, and the text says whether the value is below,
                // within or above norm.
                adjustControlAdjust.Tag = limit;
                adjustControlAdjust.Text = GetAdjustText(errorRange);
            }));
        }

        /// <summary>
        /// Metodo che restituisce l'etichetta da mettere sull'adjust in base al range di errore.
        /// </summary>
        private static string GetAdjustText(ErrorRange errorRange)
        {
            switch (errorRange)
            {
                case ErrorRange.WithInNorm:
                    return Properties.Resources.ValueWithInNorm;
                case ErrorRange.BelowNorm:
                    return Properties.Resources.ValueBelowNorm;
                case ErrorRange.AboveNorm:
                    return Properties.Resources.ValueAboveNorm;
            }
            // Any value other than the three handled ones throws.
            throw new ArgumentException();
        }

        /// <summary>
        /// Metodo handler evento probeMichrophoneGainOutOfRange.
        /// </summary>
        private void OnMicrophoneGainOutOfRangeDelegate(ErrorRange errorRange, double limit)
        {
            Dispatcher?.BeginInvoke(new Action(() =>
            {
                string errorMessage = "";
                // Gain within norm shows nothing; below or above norm formats the limit into the
                // matching warning, and an unlisted value shows an empty message.
                switch (errorRange)
                {
                    case ErrorRange.BelowNorm:
                        errorMessage = Properties.Resources.WarningGainIsToLow;
                        break;
                    case ErrorRange.WithInNorm:
                        return;
                    case ErrorRange.AboveNorm:
                        errorMessage = Properties.Resources.WarningGainIsToHigh;
                        break;
                }
                MessageBoxMaster.Show(string.Format(errorMessage, limit), Properties.Resources.Warning);
            }));
        }

        /// <summary>
        /// Metodo handler evento di calcola gain.
        /// </summary>
        private void OnCalculateGain(object sender, RoutedEventArgs e)
        {
            CalculateGain();
        }

        /// <summary>
        /// Only the probe flag is used; the shoulder box flag is not read.
        /// </summary>
        private void Setup_ProbeShoulderBoxStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn)
        {
            Dispatcher?.BeginInvoke(new Action(() =>
            {
                // Reacts only to a change. When the probe comes back on, the frequency is
                // reapplied so the measurement restarts or reconfigures; after an activation with
                // the probe off, the activation is completed instead.
                if (IsEnabled == probeStatusOn) return;
                IsEnabled = probeStatusOn;
                if (probeStatusOn && measurement == null && hardware != null) Activate(hardware);
                else if (probeStatusOn) OnFrequencyChanged(null, null);
            }));
        }
    }
}
