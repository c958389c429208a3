/*
 * Runs a multi-cavity volume calibration through the hardware's IVolumeCalibration2. It also lets
 * the user choose the altitude unit and the calibration and usage altitude bands kept in
 * IAltitudeSetup. Activate subscribes to the calibration events and shows the altitude controls
 * and matching instructions only when IAltitudeSetup exists. When a pressure sensor is present,
 * Activate also reports an altitude estimated from the barometer. The sweep runs in the hardware:
 * the start button only calls Start, and each pause asks the user about the next cavity before
 * Continue. Results, completion and probe changes become list box lines through AddMessage.
 * Changing the unit rebuilds limits, which both height combo boxes index into.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.Logic.Tools;
using ZALNERO.Common.StandardCommunication;
using ListBox = System.Windows.Controls.ListBox;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    /// <summary>
    /// Interaction logic for VolumeCalibration2.xaml
    /// </summary>
    public partial class VolumeCalibration2 : UserControl, ICalibrationControl, IShortcutControl
    {
        public event ValuesChangedDelegate ValuesChanged = delegate { };

        /// <summary>
        /// Runs once before the first instance, so the EnumWrapper entries the constructor puts
        /// into comboBoxUnits already have this assembly's resource manager.
        /// </summary>
        static VolumeCalibration2()
        {
            EnumWrapper<AltitudeUnit>.SetResourceManager(Properties.Resources.ResourceManager);
        }

        private readonly AutoResetEvent measurementComplete = new AutoResetEvent(false);
        
        private readonly CalibrationController calibrationController = new CalibrationController();

        private IVolumeCalibration2 volumeCalibration;

        private IAltitudeSetup altitudeSetup;

        private IProbeShoulderBoxStatus probeShoulderBoxStatus;

        /// <summary>
        /// Altitude bands as [lower, upper] pairs, rebuilt on every unit change; index i matches
        /// item i of both height combo boxes.
        /// </summary>
        private int[][] limits;

        public VolumeCalibration2()
        {
            InitializeComponent();
            comboBoxUnits.SetEnumWrappers(new[] { AltitudeUnit.Meter, AltitudeUnit.Feet });
        }

        public void Activate(IGeneralHardware hardware)
        {
            // Deactivate does not clear volumeCalibration, so this check sees the previous
            // session's calibration.
            if (volumeCalibration != null && volumeCalibration.Running)
            {
                // Workaround because deactivate can be triggered after next activate
                return;
            }

            // buttonStart_Click disables the button and only OnEndMeasurement enables it again, so
            // a fresh activation turns it back on here.
            buttonStart.IsEnabled = true;

            altitudeSetup = hardware.GetInterface<IAltitudeSetup>();

            probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
            if (probeShoulderBoxStatus != null)
                probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += ProbeStatusChanged;

            volumeCalibration = calibrationController.Activate<IVolumeCalibration2>(hardware);
            volumeCalibration.CalibrationComplete += OnCalibrationComplete;
            volumeCalibration.EndMeasurement += OnEndMeasurement;
            volumeCalibration.CalibrationPaused += OnCalibrationPaused;
            volumeCalibration.VolumeCalibrationResult += OnVolumeCalibrationResult;
            buttonStart.Focus();

            bool hasAltitude = altitudeSetup != null;

            if (hasAltitude)
            {
                // When this changes the selection, comboBoxUnits_SelectedIndexChanged runs and
                // builds limits and the height items.
                comboBoxUnits.SetSelectedEnumWrapper(altitudeSetup.AltitudeUnit);
            }

            altitudeGroup.SetVisible(hasAltitude);

            // Of the TextBlocks under instructionsControl only the first is shown with altitude
            // support and only the second without; any further ones stay hidden.
            int instructionIndex = hasAltitude ? 0 : 1;
            TextBlock[] textBlocks = instructionsControl.FindChildren<TextBlock>().ToArray();
            for (int i = 0; i < textBlocks.Length; i++)
                textBlocks[i].SetVisible(i == instructionIndex);

            var pressureSensors = hardware.GetInterface<IPressureSensors>();

            // Without a pressure sensor no altitude estimate is reported.
            if (pressureSensors == null) return;

            // If the barometer read throws CommandFailedException, neither the pressure nor the
            // altitude message is added.
            try
            {
                double p = pressureSensors.GetPressure(PressureSensorType.Barometer);
                AddMessage(string.Format("Measured barometer pressure: {0} hPa", p));

                // log p = 1/5.25588 * log(100*p/101325)
                double log = Math.Log(p * 100d / 101325d) / 5.25588;

                // z = (1-exp(log)) / 2.25577 * 10^(-5)

                double z = (1.0 - Math.Exp(log)) / 0.0000225577;

                // z is in metres. Example: 900 hPa gives a ratio of about 0.8882, log about
                // -0.02255 and z about 988 m, or about 3243 ft; 1013.25 hPa gives 0.
                double zFeet = z * 3.2808;
                // The arguments are z then zFeet, so {1} prints feet first and {0} prints metres.
                AddMessage(string.Format("Estimated altitude: {1:0} feet / {0:0} m", z, zFeet));
            }
            catch (CommandFailedException)
            {
            }
        }

        public void Deactivate()
        {
            measurementComplete.Set();

            if (probeShoulderBoxStatus != null)
                probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= ProbeStatusChanged;

            volumeCalibration.CalibrationPaused -= OnCalibrationPaused;
            calibrationController.Deactivate();
        }

        public void Navigate(bool goForward)
        {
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
            // The button stays off until OnEndMeasurement, and the list is cleared so only this
            // run's lines remain.
            buttonStart.IsEnabled = false;
            textBoxResult.Items.Clear();
            volumeCalibration.Start();
        }

        private void OnVolumeCalibrationResult(double cavitySize, int frequency, double calibrationValue)
        {
            ValuesChanged();
            AddMessage(string.Format("Frequency: {0} Hz, result: {1:0.0000}", frequency, calibrationValue));
        }

        private void OnEndMeasurement(int errorCode)
        {
            // Invoke holds the thread that raised EndMeasurement until the button is enabled.
            Dispatcher.Invoke(new System.Action(() => buttonStart.IsEnabled = true));
        }

        private void OnCalibrationPaused(double nextCavitySize)
        {
            // Invoke keeps the pausing thread waiting until MessageBoxMaster.Show has returned and
            // Continue has been called, so the next cavity is not measured before then.
            Dispatcher.Invoke(new Action(() =>
            {
                MessageBoxMaster.Show(string.Format(Properties.Resources.PausedNextCavity, nextCavitySize));

                volumeCalibration.Continue();
                AddMessage(string.Format("Calibrating {0:0.0} mL Cavity", nextCavitySize));
            }));
        }

        private void AddMessage(string message)
        {
            // BeginInvoke lets event threads call this without waiting; each line is queued to the
            // UI thread and the newest is scrolled into view.
            Dispatcher.BeginInvoke(new Action(() =>
                                              {
                                                  var item = new ListBoxItem { Content = message };
                                                  textBoxResult.Items.Add(item);
                                                  textBoxResult.ScrollIntoView(item);
                                              }));
        }

        private void OnCalibrationComplete(CalibrationResult calibrationResult)
        {
            AddMessage(GetResultText(calibrationResult));
        }

        private static string GetResultText(CalibrationResult calibrationResult)
        {
            switch (calibrationResult)
            {
                case CalibrationResult.Ok:
                    return "Calibration complete";
                case CalibrationResult.Error:
                    return "Calibration error, please try again";
                case CalibrationResult.MoreMeasurementNeeded:
                    return "Calibration incomplete";
                default:
                    throw new ArgumentOutOfRangeException("calibrationResult");
            }
        }

        private void ProbeStatusChanged(bool probeStatusOn, bool shoulderBoxOn)
        {
            // While the probe is out the whole control is disabled, so no run can start.
            Dispatcher.BeginInvoke(new Action(() => { IsEnabled = probeStatusOn; }));

            AddMessage(probeStatusOn
                    ? Properties.Resources.ProbeInserted
                    : Properties.Resources.ProbeRemoved);
        }

        private void comboBoxUnits_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxUnits.SelectedItem == null)
                return;

            AltitudeUnit unit = altitudeSetup.AltitudeUnit;
            AltitudeUnit newUnit = comboBoxUnits.GetSelectedEnumWrapper(unit);
            // altitudeSetup is written and ValuesChanged raised only on a real change, not when
            // Activate merely shows the stored unit.
            if (unit != newUnit)
            {
                altitudeSetup.AltitudeUnit = newUnit;
                ValuesChanged();
            }

            int start;
            int step;
            int end;

            switch (newUnit)
            {
                case AltitudeUnit.Meter:
                    start = 500;
                    step = 100;
                    end = 4000;
                    break;
                case AltitudeUnit.Feet:
                    start=1500;
                    step = 500;
                    end = 13000;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // start and end are multiples of step, so the bands meet without gaps. Metres:
            // startIdx 5 and Range(5, 35) give [500,600] to [3900,4000]; adding [0,500] before and
            // [4000,int.MaxValue] after makes 37 bands. Feet gives [0,1500], [1500,2000] to
            // [12500,13000] and [13000,int.MaxValue], 25 bands.
            int startIdx = start / step;

            limits = Enumerable.Range(startIdx, end / step - startIdx)
                .Select(i => new[] {i*step, (i + 1)*step})
                .Prepend(new[] {0, start})
                .Append(new[] { end, int.MaxValue })
                .ToArray();

            string unitString = newUnit == AltitudeUnit.Meter ? "m" : "ft";
            int calibrationHeight = altitudeSetup.CalibrationAltitude;
            int usageHeight = altitudeSetup.UsageAltitude;
            // The same item array fills both height combos, so their indices match limits.
            object[] items = limits.Select(range => FindString(range, unitString)).ToArray();
            comboBoxCalibrationHeight.Items.Clear();
            comboBoxCalibrationHeight.Items.AddRange(items);
            comboBoxUsageHeight.Items.Clear();
            comboBoxUsageHeight.Items.AddRange(items);

            // Each stored altitude selects the band containing it and is snapped to that band's
            // FindAverage value, e.g. 1234 m becomes 1250 in [1200,1300]. Neighbouring bands share
            // a boundary and the loop does not stop on a match, so a value on a boundary may end
            // in the later band.
            for (int i=0; i<limits.Length; i++)
            {
                int[] range = limits[i];
                int rangeValue = FindAverage(range[0], range[1]);

                if (((double)calibrationHeight).WithinRange(range[0], range[1]))
                {
                    comboBoxCalibrationHeight.SelectedIndex = i;
                    if (calibrationHeight != rangeValue)
                    {
                        altitudeSetup.CalibrationAltitude = rangeValue;
                        ValuesChanged();
                    }
                }

                if (((double)usageHeight).WithinRange(range[0], range[1]))
                {
                    comboBoxUsageHeight.SelectedIndex = i;
                    if (usageHeight != rangeValue)
                    {
                        altitudeSetup.UsageAltitude = rangeValue;
                        ValuesChanged();
                    }
                }
            }
        }

        /// <summary>
        /// The outer bands have no midpoint: [0,500] gives 0 and [4000,int.MaxValue] gives 4000,
        /// which also keeps int.MaxValue out of the sum. Inner bands give the integer midpoint,
        /// e.g. [500,600] gives 550.
        /// </summary>
        private static int FindAverage(int lower, int upper)
        {
            return lower == 0 || upper == int.MaxValue
                ? lower
                : (lower + upper)/2;
        }

        /// <summary>
        /// The open top band shows only its lower bound, as "4000 m - ", while the others read like
        /// "500 m - 600 m".
        /// </summary>
        private static object FindString(int[] range, string unitString)
        {
            return range[1] == int.MaxValue
                ? string.Format("{0} {1} - ", range[0], unitString)
                : string.Format("{0} {2} - {1} {2}", range[0], range[1], unitString);
        }

        private void comboBoxCalibrationHeight_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means no item is selected, as can happen while comboBoxUnits_SelectedIndexChanged
            // clears and refills the items.
            if (comboBoxCalibrationHeight.SelectedIndex == -1)
                return;

            int[] range = limits[comboBoxCalibrationHeight.SelectedIndex];

            // The band's FindAverage value is stored, and ValuesChanged raised, only when it
            // differs from the stored calibration altitude.
            int selectedCalibrationHeight = FindAverage(range[0], range[1]);
            if (selectedCalibrationHeight == altitudeSetup.CalibrationAltitude)
                return;

            altitudeSetup.CalibrationAltitude = selectedCalibrationHeight;
            ValuesChanged();
        }

        private void comboBoxUsageHeight_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBoxUsageHeight.SelectedIndex == -1)
                return;

            int[] range = limits[comboBoxUsageHeight.SelectedIndex];

            // Same rule as for the calibration height, applied to UsageAltitude.
            int selectedUsageHeight = FindAverage(range[0], range[1]);
            if (selectedUsageHeight == altitudeSetup.UsageAltitude)
                return;

            altitudeSetup.UsageAltitude = selectedUsageHeight;
            ValuesChanged();
        }
    }
}
