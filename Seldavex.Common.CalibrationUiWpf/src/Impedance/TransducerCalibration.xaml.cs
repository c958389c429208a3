/*
 * A WPF panel that lets the user calibrate output transducers on connected impedance hardware.
 * Activate obtains the calibration measurement and hardware interfaces, then fills the output list
 * with outputs whose transducer type is neither Absent nor Custom. Choosing an output rebuilds the
 * signal list from the standard's frequencies, and choosing a signal starts or reconfigures the
 * measurement and loads its limits and value into the damping control. Moving that control writes
 * the value back and raises ValuesChanged; probe or shoulder box status changes rebuild the output
 * list on the UI thread.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.Impedance;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.Logic;
using ZALNERO.Common.Logic.Tools;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    /// <summary>
    /// Interaction logic for TransducerCalibration.xaml
    /// </summary>
    public partial class TransducerCalibration : UserControl, ICalibrationControl, IShortcutControl
    {
        /// <summary>
        /// Runs once before any instance exists, registering this assembly's resource manager with
        /// EnumWrapper&lt;OutputTransducer&gt;.
        /// </summary>
        static TransducerCalibration()
        {
            EnumWrapper<OutputTransducer>.SetResourceManager(Seldavex.Common.CalibrationUiWpf.Properties.Resources.ResourceManager);
        }

        private ITransducerCalibration measurement;
        private IImpedanceStandard standard;
        private readonly string calibrationLevelText;
        private OutputTransducer outputTransducer = OutputTransducer.B2H;
        /// <summary>
        /// True while the damping control is set from the measurement, so its change handler does
        /// not write that value straight back.
        /// </summary>
        private bool updating;
        private IImpedanceSetup setup;
        private IProbeShoulderBoxStatus probeShoulderBoxStatus;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private bool isEnabled = true;
        private TransducerType transducerType;
        /// <summary>
        /// Set only during Deactivate, so selection changes made there return early instead of
        /// reconfiguring the measurement.
        /// </summary>
        private bool deactivating;
        private bool isActive;
        private SignalType[] allSignals;

        #region ICalibrationControl Members

        /// <summary>
        /// Starts with an empty handler, so it can be raised with no subscribers and without a null
        /// check.
        /// </summary>
        public event ValuesChangedDelegate ValuesChanged = () => { };

        public TransducerCalibration()
        {
            InitializeComponent();
            this.calibrationController.RegisterAutoSelectComboBoxes(adjustControlDamping, comboBoxSignal, comboBoxOutput);
            // Keeps the label's design-time content as a format string, because the label content
            // itself is overwritten with each formatted level.
            this.calibrationLevelText = this.labelCalibrationLevel.Content.ToString();
            this.deactivating = false;
        }

        public void Activate(IGeneralHardware hardware)
        {
            this.measurement = this.calibrationController.Activate<ITransducerCalibration>(hardware);
            this.setup = hardware.GetInterface<IImpedanceSetup>();
            this.standard = hardware.GetInterface<IImpedanceStandard>();
            this.probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
            this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += Setup_ProbeShoulderBoxStatusChanged;
            // Every signal is offered; AddSignals lists those the standard has frequencies for.
            this.allSignals = (SignalType[])Enum.GetValues(typeof(SignalType));
            this.isActive = true;
            SetupOutputList();
        }

        public void Deactivate()
        {
            // Both flags are set before the signal selection changes below, so
            // comboBoxSignal_SelectedIndexChanged returns at its first check.
            this.deactivating = true;
            this.isActive = false;
            this.probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= Setup_ProbeShoulderBoxStatusChanged;
            if(this.comboBoxOutput.Items.Count > 1 && this.comboBoxOutput.SelectedIndex == 0)
            {
                this.comboBoxSignal.SelectedIndex = 1;
            }
            this.calibrationController.Deactivate();
            this.measurement = null;
            this.deactivating = false;
        }

        public void Navigate(bool goForward)
        {
            CalibrationController.Navigate(goForward, comboBoxSignal, comboBoxOutput);
        }

        public void AdjustChange(int step)
        {
            // A step of 2 lowers the control value by 0.2.
            adjustControlDamping.Value -= 0.1*step;
        }

        public override string ToString()
        {
            return "Transducer Calibration";
        }

        #endregion

        private void SetupOutputList()
        {
            comboBoxOutput.SetEnumWrappers(from output in setup.SupportedOutputs
                                           select new { output, type = setup[output] } into d
                                           where d.type != TransducerType.Absent && d.type != TransducerType.Custom
                                           select d.output);

            if (comboBoxOutput.Items.Count == 0)
            {
                // With no usable outputs the control is disabled and no output is selected, so no
                // signal list or measurement is set up.
                isEnabled = IsEnabled = false;
                return;
            }
            else
            {
                isEnabled = IsEnabled = true;
            }

            // Selecting the first output drives comboBoxOutput_SelectedIndexChanged, which builds
            // the signal list.
            comboBoxOutput.SelectedIndex = 0;
            
        }

        private void SetupSignalList()
        {
            this.comboBoxSignal.Items.Clear();
            // Each signal adds one entry per frequency the standard returns, so a signal can add
            // none or several.
            allSignals.ForEach(AddSignals);
            this.comboBoxSignal.SelectedIndex = 0;
        }

        private void AddSignals(SignalType signalType)
        {
            foreach (var frequency in standard.GetFrequencies(outputTransducer, transducerType, signalType))
            {
                this.comboBoxSignal.Items.Add(new SignalWrapper(signalType, frequency));
            }
        }

        private void Setup_ProbeShoulderBoxStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn)
        {
            // Queues the rebuild on the control's dispatcher, so combo box updates run on the
            // thread that owns the control.
            this.Dispatcher.BeginInvoke(new Action(SetupOutputList));
        }

        private void comboBoxOutput_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            outputTransducer = comboBoxOutput.GetSelectedEnumWrapper(default(OutputTransducer));
            // Returns when nothing is selected or the enum's default value is chosen, leaving the
            // measurement unchanged.
            if (this.outputTransducer == default(OutputTransducer))
            {
                return;
            }
            // Cached for AddSignals, which passes it to the standard together with the output.
            transducerType = setup[outputTransducer];
            measurement.Output = outputTransducer;
            SetupSignalList();
        }

        private void comboBoxSignal_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (deactivating) return;
            var selection = (SignalWrapper) this.comboBoxSignal.SelectedItem;
            // The selection is null after the list is cleared or the index is set to -1.
            if (selection == null)
            {
                return;
            }
            var signal = selection.Signal;
            var index = InstructionIndex(signal);
            var collection = this.instructionsControl.GetContent<StackPanel>().Children;
            // Shows only the instruction panel at the mapped index and hides every other one.
            for (int i = 0; i < collection.Count; i++)
            {
                collection[i].SetVisible(i == index);
            }
            this.measurement.Signal = signal;
            this.measurement.Frequency = selection.Frequency;
            // Cleared before starting, so the label stays hidden unless the measurement provides a
            // level.
            this.measurement.CalibrationLevel = double.NaN;
            try
            {
                
                if (!this.measurement.Running)
                {
                    this.measurement.Start();
                }
                else
                {
                    this.measurement.UpdateConfiguration();
                }
                // The limits are assigned swapped: Maximum takes MinCalibrationValue and Minimum
                // takes MaxCalibrationValue, matching AdjustChange subtracting for a positive
                // step.
                this.adjustControlDamping.Maximum = this.measurement.MinCalibrationValue;
                this.adjustControlDamping.Minimum = this.measurement.MaxCalibrationValue;
                this.updating = true;
                this.adjustControlDamping.Value = this.measurement.CalibrationValue;
                this.updating = false;
                var calibrationLevel = this.measurement.CalibrationLevel;
                this.labelCalibrationLevel.Content = string.Format(calibrationLevelText, calibrationLevel);
                this.labelCalibrationLevel.SetVisible(!double.IsNaN(calibrationLevel));
                
            }
            catch (NotCalibratedException)
            {
                this.measurement.Stop();
                MessageBoxMaster.Show("Custom max value not set up for this transducer.", "", MessageBoxButton.OK, MessageBoxImage.None);
                // Clearing the selection re-enters this handler with a null selection, which
                // returns at once.
                this.comboBoxSignal.SelectedIndex = -1;
                
            }
            catch (ArgumentOutOfRangeException)
            {
                // If the stored value lies outside the limits, it is clamped to the nearest bound.
                // For example, with min 0, max 10 and value 12 it becomes 10. A value already
                // within range rethrows the exception.
                var min = this.measurement.MinCalibrationValue;
                var max = this.measurement.MaxCalibrationValue;
                var value = this.measurement.CalibrationValue;
                if (value > max)
                {
                    value = max;
                }
                else if (value < min)
                {
                    value = min;
                }
                else
                {
                    throw;
                }
                this.measurement.CalibrationValue = value;
                // Rebuilds the signal list for the current output, which runs signal selection
                // again with the clamped value.
                comboBoxOutput_SelectedIndexChanged(null, null);
                
            }
        }

        private static int InstructionIndex(SignalType signalType)
        {
            // US1MHz and USCustom use the second instruction panel; every other signal uses the
            // first.
            if(signalType == SignalType.US1MHz || signalType == SignalType.USCustom)
            {
                return 1;
            }
            return 0;
        }

        private void adjustControlDamping_ValueChanged(object sender, EventArgs e)
        {
            // Writes happen only for user changes while the control is enabled, active and
            // measuring.
            if (this.updating || !this.isEnabled || !this.isActive || this.measurement == null ||
                !this.measurement.Running)
            {
                return;
            }
            var value = this.adjustControlDamping.Value;
            // Differences below 0.0001 are treated as no change, so writing the same value does
            // not raise ValuesChanged.
            if (Math.Abs(value - this.measurement.CalibrationValue) < 0.0001)
            {
                return;
            }
            this.measurement.CalibrationValue = value;
            this.ValuesChanged();
        }

        private void buttonUploadDefaultsProbe_Click(object sender, RoutedEventArgs e)
        {
            this.setup.SetDefaultCalibrations(this.measurement.Output);
            // Re-running signal selection reloads the limits, value and level after the defaults
            // are written; the handler does not use its arguments, so null is passed.
            comboBoxSignal_SelectedIndexChanged(null, null);
            this.ValuesChanged();
        }
    }
}
