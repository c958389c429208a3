/*
 * Drives a WPF page for adjusting the per-signal calibration value of an audiometer's output
 * transducers. Activate takes the hardware, offers the outputs that have a transducer type (only
 * connected ones when a plug reader exists), fills the output list and starts the measurement.
 * Choosing an output rebuilds the signal list, and choosing a signal pushes its signal, frequency
 * and filter into the measurement and refreshes the slider. Moving the slider writes the value
 * back and clears that signal's mark. Keys queued through InvalidateAll become marks in
 * ChangedValues on the next Activate, and plug insertions or removals disable the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.Extentions;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.MathTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.CommonWpfTools.Wrappers;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.Logic.Tools;
using System.Windows.Threading;

namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    /// <summary>
    /// Interaction logic for TransducerCalibration.xaml
    /// </summary>
    public partial class TransducerCalibration : ICalibrationControl, ICanPreserveState, IShortcutControl
    {
        /// <summary>
        /// Outputs whose signal list keeps only frequency 0 or frequencies of at least 8000 Hz; see
        /// SetupSignalList.
        /// </summary>
        private OutputTransducer[] highFrequencyOutputs;
        /// <summary>
        /// The format strings are read from the labels' designer content in the constructor, so
        /// they must be captured before the labels are first overwritten.
        /// </summary>
        private readonly string transducerTypeFormat;
        private readonly string calibrationLevelText;

        static TransducerCalibration()
        {
            // Runs once, before any instance exists, so EnumWrapper<OutputTransducer> finds its
            // display names in this assembly's resources.
            EnumWrapper<OutputTransducer>.SetResourceManager(Properties.Resources.ResourceManager);
        }

        /// <summary>
        /// Consulted only while the standard-frequencies box is checked; 0 is included so entries
        /// with frequency 0 pass this filter too.
        /// </summary>
        internal static readonly SimpleSortedList<int> StandardFrequencies = new SimpleSortedList<int>(new[] { 0, 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12000, 12500, 14000, 16000, 18000, 20000 });

        private IAudiometerCalibration measurement;
        private ICalibrationSetup setup;
        private IAudiometerStandard standard;
        private ITransducerSetup transducerSetup;
        /// <summary>
        /// Set while UpdateAdjustSlider writes the slider, so OnDampingChanged ignores those writes
        /// instead of sending them back to the measurement.
        /// </summary>
        private bool updating;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private OutputTransducer[] activeOutputs;
        /// <summary>
        /// Passed to every GetCalibrationInfo call; it keeps its last value when the setup has no
        /// free-field part.
        /// </summary>
        private int freeFieldAngle;
        /// <summary>
        /// outputIndex and signalIndex are saved by PreserveState and reapplied by Activate;
        /// Deactivate resets both to 0.
        /// </summary>
        private int outputIndex;

        public TransducerCalibration(bool alwaysStandardFrequencies, params OutputTransducer[] highFrequencyOutputs)
        {
            this.InitializeComponent();
            this.highFrequencyOutputs = highFrequencyOutputs;
            // UpdateAdjustSlider fills this format with HL first and SPL second.
            calibrationLevelText = labelCalibrationLevel.Content.ToString();
            AlwaysStandardFrequencies = alwaysStandardFrequencies;
            transducerTypeFormat = labelTransducerType.Content.ToString();
            ChangedValues = new HashSet<OutputCalibrationKey>();
        }

        /// <summary>
        /// The box is checked or unchecked to match, and hidden when forced on so the user cannot
        /// turn the filter off.
        /// </summary>
        public bool AlwaysStandardFrequencies { set { checkBoxStandardFrequencies.IsChecked = value; checkBoxStandardFrequencies.Visibility = value ? Visibility.Hidden : Visibility.Visible; } }

        /// <summary>
        /// Keys of output/signal pairs that were invalidated and not yet readjusted; a key's
        /// presence marks the signal in the list, and moving the slider for it removes the key.
        /// </summary>
        public HashSet<OutputCalibrationKey> ChangedValues { get; }

        /// <summary>
        /// Starting with an empty handler lets the event be raised without a null check.
        /// </summary>
        public event ValuesChangedDelegate ValuesChanged = () => { };
        private int signalIndex;
        private IUniqueIdReader uniqueIdReader;
        /// <summary>
        /// Limits the cable warning to one per activation; Activate resets it.
        /// </summary>
        private bool invalidUseShown;
        private OutputTransducer currentOutputTransducer;
        /// <summary>
        /// Output/type pairs queued by InvalidateAll; Activate expands each into one key per
        /// calibration info of that type and then clears the queue.
        /// </summary>
        private readonly List<Tuple<OutputTransducer, TransducerType>> invalidValues = new List<Tuple<OutputTransducer, TransducerType>>();
        private SignalWrapper currentSignalWrapper;
        private Func<TransducerType, EnumValueWrapper<TransducerType>> typeNameResolver;

        public void Activate(IGeneralHardware newHardware)
        {
            measurement = calibrationController.Activate<IAudiometerCalibration>(newHardware);
            typeNameResolver = newHardware.GetInterface<ITransducerInformation>().CreateResolver();
            setup = newHardware.GetInterface<ICalibrationSetup>();
            buttonLoadPreCalibration.SetVisible(newHardware.GetFeatureSupported("LoadPreCalibration"));
            standard = measurement.Standard;
            // Without a plug reader, all active outputs are offered and no plug events are
            // subscribed.
            uniqueIdReader = calibrationController.Hardware.GetInterface<IUniqueIdReader>();
            if (uniqueIdReader != null)
            {
                uniqueIdReader.CorrectPlugInserted += OnPlugInsertedRemoved;
                uniqueIdReader.IncorrectPlugInserted += OnPlugInsertedRemoved;
                uniqueIdReader.PlugRemoved += OnPlugInsertedRemoved;
            }
            invalidUseShown = false;
            // With a plug reader, an output is offered only when its plug state is Connected.
            activeOutputs = uniqueIdReader != null ? GetActiveOutputs().Where(outputTransducer => uniqueIdReader.GetState(outputTransducer) == PlugState.Connected).ToArray() : GetActiveOutputs().ToArray();
            // Queued invalidations are expanded before the lists are built so their signals show
            // as marked; freeFieldAngle here is whatever the last selected output left.
            ChangedValues.AddRange(invalidValues.SelectMany(invalidValue => standard.GetCalibrationInfo(invalidValue.Item2, FreeFieldMode.Plug, freeFieldAngle), (invalidValue, info) => new OutputCalibrationKey(invalidValue.Item1, info)));
            invalidValues.Clear();
            comboBoxOutput.Items.Clear();
            comboBoxOutput.Items.AddRange(activeOutputs);
            // With no usable output the page is disabled and the measurement is not started.
            if (comboBoxOutput.Items.Count == 0)
            {
                IsEnabled = false;
                return;
            }
            IsEnabled = true;
            // Setting the output index raises OnOutputChanged, which rebuilds the signal list
            // before the saved signal index is applied to it.
            comboBoxOutput.SelectedIndex = outputIndex;
            comboBoxSignal.SelectedIndex = signalIndex;
            adjustControlDamping.Focus();
            if (!measurement.Running)
                measurement.Start();
            // Refreshes the slider for the restored signal; it returns early when no signal is
            // selected.
            UpdateAdjustSlider((SignalWrapper)comboBoxSignal.SelectedItem);
        }

        public void Deactivate()
        {
            // Because of this reset, PreserveState affects the next Activate only when called
            // after Deactivate.
            outputIndex = 0;
            signalIndex = 0;
            if (uniqueIdReader != null)
            {
                uniqueIdReader.CorrectPlugInserted -= OnPlugInsertedRemoved;
                uniqueIdReader.IncorrectPlugInserted -= OnPlugInsertedRemoved;
                uniqueIdReader.PlugRemoved -= OnPlugInsertedRemoved;
            }
            calibrationController.Deactivate();
            // With the measurement cleared, OnDampingChanged ignores slider events while the page
            // is inactive.
            measurement = null;
        }

        public void PreserveState()
        {
            outputIndex = comboBoxOutput.SelectedIndex;
            signalIndex = comboBoxSignal.SelectedIndex;
        }

        public void Navigate(bool goForward)
        {
            CalibrationController.Navigate(goForward, comboBoxSignal, comboBoxOutput);
        }

        public void AdjustChange(int step)
        {
            // Each step lowers the slider value by 0.1; e.g. step 3 from 2.0 gives 1.7, and a
            // negative step raises it.
            adjustControlDamping.Value -= 0.1*step;
        }

        public override string ToString()
        {
            return "Transducer Calibration";
        }

        public static void SetFreeFieldSwitch(IGeneralHardware hardware, TransducerType transducerType)
        {
            // Nothing happens without hardware or a switch interface; the free-field switch is
            // turned on only for FreeFieldArmstrongCalibrationPhone and off for every other type.
            if (hardware == null) return;
            var switchControl = hardware.GetInterface<ISwitchControl>();
            switchControl?.SetSwitch(ArmstongSwitch.FreeField, transducerType == TransducerType.FreeFieldArmstrongCalibrationPhone);
        }

        /// <summary>
        /// Lazily yields supported outputs with a transducer type other than None, skipping
        /// SpecialNBCS, and skipping FreeField when its configuration is one of the three listed
        /// below.
        /// </summary>
        private IEnumerable<OutputTransducer> GetActiveOutputs()
        {
            foreach (var outputTransducer in setup.SupportedOutputs)
            {
                if (setup.GetTransducerSetup(outputTransducer).TransducerType == TransducerType.None)
                    continue;
                switch (outputTransducer)
                {
                    case OutputTransducer.SpecialNBCS:
                        continue;
                    case OutputTransducer.FreeField:
                        switch (setup.FreeFieldSetup.FreeFieldConfiguration)
                        {
                            case FreeFieldConfiguration.SeperateAmplifierPlug: continue;
                            case FreeFieldConfiguration.SameAmplifierPlug: continue;
                            case FreeFieldConfiguration.SameAmplifierPlugEqualized: continue;
                        }
                        // Any other free-field configuration keeps FreeField in the list.
                        yield return outputTransducer;
                        continue;
                }
                yield return outputTransducer;
            }

        }

        private void SetupSignalList()
        {
            // Before Activate has set a standard there is nothing to list.
            if (standard == null) return;
            var linearized = transducerSetup.Linearized;
            // For outputs given as high-frequency to the constructor, e.g. 4000 Hz is dropped
            // while 0 and 8000 Hz are kept.
            var highFrequencyOnly = Array.IndexOf(highFrequencyOutputs, measurement.Output) >= 0;
            comboBoxSignal.Items.Clear();
            var onlyStandardFrequencies = checkBoxStandardFrequencies.IsChecked == true;
            comboBoxSignal.Items.AddRange(
                standard.GetCalibrationInfo(transducerSetup.TransducerType, FreeFieldMode.Plug, freeFieldAngle)
                    .Where(info => info.Signal != SignalType.HfcsPure)
                    .Select(info => new {info, frequency = info.Frequency})
                    .Where(entry => !highFrequencyOnly || entry.frequency == 0 || entry.frequency >= 8000)
                    .Where(entry => !onlyStandardFrequencies || StandardFrequencies.Contains(entry.info.Frequency))
                    .Select(entry => new SignalWrapper(entry.info, linearized) {IsMarked = IsMarked(entry.info)})
                );
            // Selecting the first entry raises OnSignalChanged, which configures the measurement
            // for it.
            comboBoxSignal.SelectedIndex = 0;
        }

        private bool IsMarked(CalibrationInfo info)
        {
            // The key combines the current output with the info, so the same signal can be marked
            // on one output and not on another.
            return ChangedValues.Contains(new OutputCalibrationKey(currentOutputTransducer, info));
        }

        private void OnOutputChanged(object sender, SelectionChangedEventArgs e)
        {
            // Falls back to None when nothing is selected, for example while the items are cleared
            // in Activate.
            currentOutputTransducer = comboBoxOutput.GetSelectedItem(OutputTransducer.None);
            if (currentOutputTransducer == OutputTransducer.None) return;
            // The output must be on the measurement before the signal list is rebuilt, because
            // SetupSignalList reads measurement.Output.
            measurement.Output = currentOutputTransducer;
            var freeFieldSetup = setup.FreeFieldSetup;
            // Without a free-field setup the previous angle is kept.
            if (freeFieldSetup != null)
                freeFieldAngle = freeFieldSetup.GetFreeFieldAngle(currentOutputTransducer);
            transducerSetup = setup.GetTransducerSetup(currentOutputTransducer);
            var transducerType = transducerSetup.TransducerType;
            switch(transducerType)
            {
                case TransducerType.FreeFieldArmstrongCalibrationPhone:
                case TransducerType.FreeFieldAmericanHearingResearchInc40EB:
                case TransducerType.FreeFieldSennheiserA64HDA200:
                    instructionsControl.Text = Properties.Resources.AudInstr_FFCalibration;
                    break;
                default:
                    instructionsControl.Text = Properties.Resources.AudInstr_TransducerCalibration;
                    break;
            }
            
            labelTransducerType.Content = String.Format(transducerTypeFormat, typeNameResolver(transducerType).Name);
            SetFreeFieldSwitch(calibrationController.Hardware, transducerType);
            // Rebuilding the list selects its first entry, so changing output moves the signal
            // choice back to the start.
            SetupSignalList();
        }

        
        private void OnSignalChanged(object sender, SelectionChangedEventArgs e)
        {
            // Null when the selection is cleared, such as after the list is rebuilt or reset
            // following an error.
            currentSignalWrapper = comboBoxSignal.SelectedItem as SignalWrapper;
            if (currentSignalWrapper == null) return;
            switch (currentSignalWrapper.Signal)
            {
                // These signal types are sent to the measurement as Inoise, while frequency and
                // filter still come from the chosen entry.
                case SignalType.Inoise:
                case SignalType.HfcsNbn:
                case SignalType.HfcsOne:
                case SignalType.HfcsSix:
                case SignalType.HfcsMultiTone:
                case SignalType.HfcsNbcsMultiTone:
                    measurement.Signal = SignalType.Inoise;
                    break;
                default:
                    measurement.Signal = currentSignalWrapper.Signal;
                    break;
            }
            measurement.Frequency = currentSignalWrapper.Frequency;
            measurement.Filter = currentSignalWrapper.Filter;
            measurement.CalibrationLevel = double.MinValue;

            try
            {
                measurement.UpdateConfiguration();
                UpdateAdjustSlider(currentSignalWrapper);
            }
            catch (NotCalibratedException)
            {
                measurement.Stop();
                MessageBoxMaster.Show("Custom max value not set up for this transducer.", "", MessageBoxButton.OK, MessageBoxImage.None);
                comboBoxSignal.SelectedIndex = -1;
            }
            catch (ArgumentOutOfRangeException)
            {
                // The error is rethrown when the stored value lies within the limits; otherwise
                // the output is reselected, which rebuilds the list and selects its first signal.
                var value = measurement.CalibrationValue;
                if (value <= measurement.MaxCalibrationValue && value >= measurement.MinCalibrationValue) throw;
                OnOutputChanged(null, null);
            }
        }

        private void UpdateAdjustSlider(SignalWrapper signalWrapper)
        {
            // With no signal selected (an empty list, or cleared after a not-calibrated error)
            // there is no signal to show.
            if (signalWrapper == null) return;
            // Guards the slider writes below against OnDampingChanged.
            updating = true;
            double min = measurement.MinCalibrationValue;
            double max = measurement.MaxCalibrationValue;
            double value = measurement.CalibrationValue;
            // The bounds are swapped: the slider's Maximum takes the minimum calibration value and
            // its Minimum the maximum.
            adjustControlDamping.Maximum = min;
            adjustControlDamping.Minimum = max;
            // When EnsureWithinRange returns false, the value it adjusted through ref is written
            // back and listeners are told.
            if (!MathHelper.EnsureWithinRange(min, max, ref value))
            {
                measurement.CalibrationValue = value;
                ValuesChanged();
            }
            adjustControlDamping.Value = value;
            updating = false;
            double spl, hl;
            // HL and SPL differ by the info's conversion: in SplByLevelId the level is HL,
            // otherwise SPL; e.g. level 70 with conversion 7.5 gives SPL 62.5 in the first case
            // and HL 77.5 in the other.
            if (standard.CalibrationMethod == LevelMode.SplByLevelId)
            {
                hl = measurement.CalibrationLevel;
                spl = hl - signalWrapper.Info.HlSplConversion;
            }
            else
            {
                spl = measurement.CalibrationLevel;
                hl = spl + signalWrapper.Info.HlSplConversion;
            }
            labelCalibrationLevel.Content = String.Format(calibrationLevelText, hl, spl);
        }

        private void OnDampingChanged(object sender, EventArgs e)
        {
            // Skips writes made by UpdateAdjustSlider, changes while inactive, and changes with no
            // signal selected.
            if (updating || measurement == null || currentSignalWrapper == null) return;
            var newCalibrationValue = adjustControlDamping.Value;
            // Differences of at most 0.0001 count as no change, so they neither write the value
            // nor clear the mark.
            if (Math.Abs(newCalibrationValue - measurement.CalibrationValue) <= 0.0001) return;
            measurement.CalibrationValue = newCalibrationValue;
            ChangedValues.Remove(currentSignalWrapper.CreateCalibrationKey(currentOutputTransducer));
            currentSignalWrapper.IsMarked = false;
            ValuesChanged();
        }

        private void OnStandardFrequenciesChanged(object sender, EventArgs e)
        {
            SetupSignalList();
        }

        private void OnLoadPreCalibration(object sender, RoutedEventArgs e)
        {
            // Any answer other than No goes ahead.
            if (MessageBoxMaster.Show(Properties.Resources.LoadPreCalibrationWarning, Properties.Resources.Warning, MessageBoxButton.YesNo) == MessageBoxResult.No) return;
            // The measurement is stopped while each active output is loaded in turn, then
            // restarted, and the slider is refreshed from the reloaded value.
            measurement.Stop();
            foreach (var activeOutput in activeOutputs)
            {
                setup.LoadPreCalibration(new[] { activeOutput });
            }
            
            measurement.Start();
            UpdateAdjustSlider(comboBoxSignal.SelectedItem as SignalWrapper);
        }

        private void OnPlugInsertedRemoved(OutputTransducer outputTransducer)
        {
            // The work is queued on the page's dispatcher because it changes IsEnabled and shows a
            // message box.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                lock (this)
                {
                    // The first plug event after Activate disables the page and shows the warning;
                    // later events are ignored until Activate resets the flag.
                    if (invalidUseShown) return;
                    invalidUseShown = true;
                    IsEnabled = false;
                }
                MessageBoxMaster.Show(Properties.Resources.ShowInvalidUsageInsertingRemovingCables,
                    Properties.Resources.Warning);
            }));
        }

        public void InvalidateAll(OutputTransducer outputTransducer, TransducerType transducerType)
        {
            // Only queued here; the keys are built on the next Activate, after that call has set
            // the standard.
            invalidValues.Add(new Tuple<OutputTransducer, TransducerType>(outputTransducer, transducerType));
        }
    }
}
