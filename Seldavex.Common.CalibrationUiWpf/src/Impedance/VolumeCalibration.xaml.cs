/*
 * Runs an impedance volume calibration for one chosen cavity. A background thread steps a hardware
 * measurement through six fixed frequencies. Activate connects the control to the hardware's
 * IVolumeCalibration and to probe status. The start button copies the selected cavity into the
 * measurement and launches RunThread. RunThread starts each frequency and blocks on
 * measurementComplete until measurement_EndMeasurement signals it. Result events append one line
 * per frequency, and the summary line appears only after the last frequency or a command failure.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    /// <summary>
    /// Interaction logic for VolumeCalibration.xaml
    /// </summary>
    public partial class VolumeCalibration : UserControl, ICalibrationControl, IShortcutControl
    {
        public event ValuesChangedDelegate ValuesChanged = delegate { };

        /// <summary>
        /// comboBoxCavity.SelectedIndex is used directly as an index into this array, so combo item
        /// i must stand for entry i of these four cavities.
        /// </summary>
        private static readonly CavitySize[]
            Cavities = new[] { CavitySize.Size200, CavitySize.Size500, CavitySize.Size2000, CavitySize.Size5000 };

        /// <summary>
        /// Swept in this order on every run; only the last entry, 2000 Hz, lets
        /// OnCalibrationComplete print the summary text.
        /// </summary>
        private static readonly int[] StandardFrequencies = { 226, 678, 800, 1000, 1300, 2000 };

        /// <summary>
        /// Signalled by measurement_EndMeasurement and by Deactivate; RunThread resets it before
        /// each start so an earlier signal cannot release the next wait.
        /// </summary>
        private readonly AutoResetEvent measurementComplete = new AutoResetEvent(false);

        private readonly CalibrationController calibrationController = new CalibrationController();

        private IVolumeCalibration measurement;

        private IProbeShoulderBoxStatus probeShoulderBoxStatus;

        public VolumeCalibration()
        {
            InitializeComponent();
        }

        public void Activate(IGeneralHardware hardware)
        {
            // Cleared before the running check, so a run left over from before keeps going instead
            // of returning at its next abort check.
            abort = false;

            if (measurement != null && measurement.Running)
                // Workaround because deactivate can be triggered after next activate
                return;

            probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
            probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += ProbeStatusChanged;
            measurement = calibrationController.Activate<IVolumeCalibration>(hardware);
            measurement.CalibrationComplete += OnCalibrationComplete;

            // Each activation starts at the first cavity.
            comboBoxCavity.SelectedIndex = 0;
            buttonStart.Focus();
        }

        public void Deactivate()
        {
            // abort is set before the event is signalled so the woken RunThread sees it and
            // returns instead of starting the next frequency.
            abort = true;
            measurementComplete.Set();

            probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= ProbeStatusChanged;
            calibrationController.Deactivate();
            measurement = null;
        }

        public void Navigate(bool goForward)
        {
            // buttonStart is disabled while RunThread runs, so a forward step cannot start a
            // second run.
            if (goForward && buttonStart.IsEnabled)
                buttonStart_Click(null, null);
        }

        public void AdjustChange(int step)
        {
        }

        public override string ToString()
        {
            return "Volume Calibration";
        }

        private void buttonStart_Click(object sender, RoutedEventArgs e)
        {
            textBoxResult.Text = "";
            measurement.CavitySize = Cavities[comboBoxCavity.SelectedIndex];
            abort = false;

            // The sweep blocks on every measurement, so it runs off the UI thread and reaches
            // controls only through the Dispatcher.
            var run = new Thread(RunThread);
            run.Start();
        }

        private bool isLastFrequency;
        private bool abort;

        private void RunThread()
        {
            // The run keeps its own measurement: Deactivate clears the field while this thread may still wait.
            var measurement = this.measurement;
            try
            {
                // Invoke waits until the button is disabled before the first measurement starts.
                Dispatcher.Invoke(new Action(() => buttonStart.IsEnabled = false));
                isLastFrequency = false;


                measurement.EndMeasurement += measurement_EndMeasurement;
                measurement.VolumeCalibrationResult += measurement_VolumeCalibrationResult;

                int lastFrequency = StandardFrequencies.Last();

                foreach (int frequency in StandardFrequencies)
                {
                    measurementComplete.Reset();
                    measurement.Frequency = frequency;
                    // Example: this is true only while 2000 Hz is measured, so a
                    // CalibrationComplete raised after 226 to 1300 Hz writes nothing.
                    isLastFrequency = frequency == lastFrequency;
                    measurement.Start();
                    // Released by EndMeasurement for this frequency or by Deactivate.
                    measurementComplete.WaitOne();

                    if (abort)
                        return;
                }

                // Reached only when all six frequencies finished without abort; moves the combo to
                // the next cavity for the next run.
                Dispatcher.Invoke(new Action(() => calibrationController.SelectNextComboItem(comboBoxCavity)));
            }
            catch (CommandFailedException)
            {
                // Forces the error text to be printed whichever frequency failed.
                isLastFrequency = true;
                OnCalibrationComplete(CalibrationResult.Error);
            }
            finally
            {
                // Runs on every exit, abort included, so the measurement is stopped and this run's
                // handlers are removed before the button is enabled again.
                measurement.Stop();
                measurement.EndMeasurement -= measurement_EndMeasurement;
                measurement.VolumeCalibrationResult -= measurement_VolumeCalibrationResult;
                Dispatcher.BeginInvoke(new Action(() => buttonStart.IsEnabled = true));
            }
        }

        private void measurement_VolumeCalibrationResult(float uncalibratedValue)
        {
            ValuesChanged();

            // Read now: the run thread sets the next frequency before the queued text is written.
            var frequency = measurement.Frequency;
            Dispatcher.BeginInvoke(new Action(() => textBoxResult.Text +=
                string.Format("Frequency: {0} Hz, result: {1:0.0000}\r\n", frequency, uncalibratedValue)));
        }

        private void OnCalibrationComplete(CalibrationResult calibrationResult)
        {
            if (isLastFrequency)
                Dispatcher.BeginInvoke(new Action(() => textBoxResult.Text += GetResultText(calibrationResult)));
        }

        private static string GetResultText(CalibrationResult calibrationResult)
        {
            switch (calibrationResult)
            {
                case CalibrationResult.Ok:
                    return "Calibration complete\r\n";
                case CalibrationResult.Error:
                    return "Calibration error, please try again\r\n";
                case CalibrationResult.MoreMeasurementNeeded:
                    return "Calibration incomplete, more measurement needed\r\n";
                default:
                    throw new ArgumentOutOfRangeException("calibrationResult");
            }
        }

        private void measurement_EndMeasurement(int errorCode)
        {
            // errorCode is not inspected; any end of measurement releases the waiting sweep.
            measurementComplete.Set();
        }

        private void ProbeStatusChanged(bool probeStatusOn, bool shoulderBoxOn)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // While the probe is out the whole control is disabled, so no run can start, and
                // the status text replaces earlier results.
                IsEnabled = probeStatusOn;

                textBoxResult.Text = probeStatusOn
                    ? Properties.Resources.ProbeInserted
                    : Properties.Resources.ProbeRemoved;
            }));
        }

        private void comboBoxCavity_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            buttonStart.Focus();
        }

        private void instructionsControl_Load(object sender, EventArgs e)
        {
        }
    }
}
