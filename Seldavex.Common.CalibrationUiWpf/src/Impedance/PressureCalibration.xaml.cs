/*
 * Drives a pressure calibration page. Activate gets an IPressureCalibration from a
 * CalibrationController, hides the sensor picker when the hardware supports only one sensor, and
 * subscribes to the result and end events. Choosing a sensor sets measurement.SensorType; for
 * Probe or ShoulderBox it also ties the two start buttons to the shoulder box status. Each start
 * button sets a target pressure of 0 or -200 and then calls Start. Results are moved to the UI
 * thread, added to a list and raise ValuesChanged. Activate must run before any selection or
 * button handler, since those handlers dereference measurement.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    public partial class PressureCalibration : ICalibrationControl
    {
        /// <summary>
        /// The order must match the combo box items, because the selected index is used directly as
        /// an index into this array; for example, index 2 selects Probe.
        /// </summary>
        private static readonly SensorType[] Sensors =
        {
            SensorType.SensorA,
            SensorType.SensorB,
            SensorType.Probe,
            SensorType.ShoulderBox
        };

        public event ValuesChangedDelegate ValuesChanged = () => { };

        private IPressureCalibration measurement;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private IProbeShoulderBoxStatus probeShoulderBoxStatus;
        private bool oneSensor;

        public PressureCalibration()
        {
            this.InitializeComponent();
        }

        public void Activate(IGeneralHardware hardware)
        {
            this.probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
            this.measurement = this.calibrationController.Activate<IPressureCalibration>(hardware);
            SensorType[] sensorTypes = this.measurement.SupportedSensors.ToArray();
            this.oneSensor = sensorTypes.Length == 1;
            this.panelSensor.Visibility = this.oneSensor ? Visibility.Collapsed : Visibility.Visible;
            // With a single supported sensor, the picker is hidden and the combo box is set to
            // that sensor's position in Sensors. Otherwise the first entry, SensorA, is selected.
            this.comboBoxSensor.SelectedIndex = this.oneSensor ? Array.IndexOf(Sensors, sensorTypes[0]) : 0;

            this.measurement.PressureCalibrationResult += this.measurement_PressureCalibrationResult;
            this.measurement.EndMeasurement += EndMeasurement;
            this.buttonStart0.Focus();
            this.textBoxResult.Items.Clear();
        }

        public void Deactivate()
        {
            // Stops the controller before detaching handlers. Clearing measurement last means
            // Activate must run again before the page's handlers are used.
            this.calibrationController.Deactivate();
            this.measurement.PressureCalibrationResult -= this.measurement_PressureCalibrationResult;
            this.measurement.EndMeasurement -= EndMeasurement;
            this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= this.OnProbeShoulderBoxStatusChanged;
            this.measurement = null;
        }

        public override string ToString()
        {
            return "Pressure Calibration";
        }

        private void comboBoxSensor_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            int currentIndex = this.comboBoxSensor.SelectedIndex;
            // -1 means nothing is selected, so there is no sensor to apply.
            if (currentIndex == -1)
            {
                return;
            }

            SensorType source = Sensors[currentIndex];
            this.measurement.SensorType = source;
            switch (source)
            {
                case SensorType.Probe:
                case SensorType.ShoulderBox:
                    // Removing the handler before adding it keeps a single subscription when
                    // switching between Probe and ShoulderBox. The direct call then sets the
                    // buttons from the current status.
                    this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= this.OnProbeShoulderBoxStatusChanged;
                    this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += this.OnProbeShoulderBoxStatusChanged;
                    this.OnProbeShoulderBoxStatusChanged(false, this.probeShoulderBoxStatus.ShoulderBoxStatusOn);
                    break;
                default:
                    // Other sensors don't depend on the shoulder box, so status updates are
                    // detached and both buttons are enabled.
                    this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= this.OnProbeShoulderBoxStatusChanged;
                    this.buttonStart0.IsEnabled = true;
                    this.buttonStartm200.IsEnabled = true;
                    break;
            }
        }

        private void buttonStart0_Click(object sender, RoutedEventArgs e)
        {
            this.measurement.CalibrationPressure = 0;
            this.measurement.Start();
        }

        private void buttonStartm200_Click(object sender, RoutedEventArgs e)
        {
            this.measurement.CalibrationPressure = -200;
            this.measurement.Start();
        }

        private void measurement_PressureCalibrationResult(SensorType sensorType, double value)
        {
            // BeginInvoke queues the update on the UI thread without blocking the code that raised
            // the result event.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ValuesChanged();
                ListBoxItem item = new ListBoxItem { Content = $"Sensor: {sensorType}, Value: {value:0.00}" };
                this.textBoxResult.Items.Add(item);
                this.textBoxResult.ScrollIntoView(item);
            }));
        }

        private static void EndMeasurement(int errorCode)
        {
            // Zero means success. Any other code only shows a message and leaves the buttons and
            // the result list untouched.
            if (errorCode != 0)
            {
                MessageBoxMaster.Show("The values from the ADC is out of range", "", MessageBoxButton.OK, MessageBoxImage.None);
            }
        }

        private void OnProbeShoulderBoxStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the shoulder box flag decides here; probeStatusOn is ignored, which is why
                // the selection handler can pass false for it.
                if (shoulderBoxStatusOn)
                {
                    this.buttonStart0.IsEnabled = true;
                    this.buttonStartm200.IsEnabled = true;
                }
                else
                {
                    this.buttonStart0.IsEnabled = false;
                    this.buttonStartm200.IsEnabled = false;
                }
            }));
        }
    }
}
