#region // Used namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.CommonTools.CollectionTools;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
    /// <summary>
    ///   Interaction logic for OutputCalibration.xaml
    /// </summary>
    public partial class OutputCalibration : ICalibrationControl, IShortcutControl
    {
        #region // GLOBAL DECLARATIONS

        /// <summary>
        /// Stays null until Activate and again after Deactivate; every value handler returns early
        /// while it is null.
        /// </summary>
        private IOutputCalibration measurement;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly string instructionText;
        private readonly TextBlock instructions;
        private readonly ComboBox comboBoxState = new ComboBox();

        #endregion // DECLARATIONS

        #region // CONSTRUCTOR

        /// <summary>
        ///   Initializes a new instance of the <see cref="OutputCalibration" /> class.
        /// </summary>
        public OutputCalibration()
        {
            InitializeComponent();

            // Reads the instruction text once, as a format template, before any channel fills it
            // in. First throws if the InstructionsControl or its TextBlock is not found.
            instructions = this.FindChildren<InstructionsControl>().First().FindChildren<TextBlock>().First();
            instructionText = instructions.Text;

            // Navigate and AdjustChange walk this list in order. Offset and Level each appear
            // twice, so the same slider becomes active again at a later step. GetActiveSlider
            // matches on these exact strings.
            comboBoxState.Items.Add("Offset");
            comboBoxState.Items.Add("THD");
            comboBoxState.Items.Add("Offset");
            comboBoxState.Items.Add("Level");
            comboBoxState.Items.Add("Gain");
            comboBoxState.Items.Add("Level");
            comboBoxState.SelectionChanged += OnStateChanged;
        }

        /// <summary>
        /// Starting with an empty delegate lets the handlers call ValuesChanged() without a null
        /// check.
        /// </summary>
        public event ValuesChangedDelegate ValuesChanged = delegate() { };  

        #endregion //CONSTRUCTOR

        #region // METHODS

        #region // Public Methods

        /// <summary>
        ///   Activates the calibration control.
        /// </summary>
        /// <param name="hardware">The hardware to calibrate.</param>
        public void Activate(IGeneralHardware hardware)
        {
            measurement = calibrationController.Activate<IOutputCalibration>(hardware);

            // Only hardware reporting the "Limits" feature gets slider bounds; otherwise the
            // controls keep their own minimum and maximum.
            if (measurement.GetFeatureSupported("Limits"))
            {
                SetLimits(adjustControlOffset, measurement.OffsetLimits.Select(limit => (double)limit));
                SetLimits(adjustControlGain, measurement.GainLimits.Select(limit => (double)limit));
                SetLimits(adjustControlThd, measurement.ThdLimits.Select(limit => (double)limit));
            }
            
            measurement.Start();

            // Clearing the items drops the selection to -1, which the selection handler ignores.
            // Setting index 0 below then loads channel 0's values into the sliders.
            comboBoxOutput.Items.Clear();
            for (int channel = 0; channel < measurement.ChannelCount; channel++)
            {
                comboBoxOutput.Items.Add(string.Format("Channel {0}", channel + 1));
            }

            comboBoxOutput.SelectedIndex = 0;
            // Set after the channel load, so the level slider reads 0 whatever level channel 0
            // reported.
            adjustControlLevel.Value = 0;

            adjustControlOffset.Focus();
        }

        /// <summary>
        ///   Deactivates the calibration controll.
        /// </summary>
        public void Deactivate()
        {
            calibrationController.Deactivate();
            measurement = null;
        }

        /// <summary>
        /// Creates and returns a string representation of the current object.
        /// </summary>
        /// <returns>
        /// A string representation of the current object.
        /// </returns>
        public override string ToString()
        {
            return "Output";
        }

        #endregion // Public Methods

        #region // Eventhandlers

        /// <summary>
        ///   Called when a new level value is set
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnLevelValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds to the nearest even integer: 2.5 becomes 2 and 3.5 becomes 4.
            // The level change raises no ValuesChanged, unlike offset, THD and gain.
            int level = Convert.ToInt32(adjustControlLevel.Value);

            if (measurement == null || level == measurement.Level)
            {
                return;
            }

            measurement.Level = level;
        }

        /// <summary>
        ///   Called when a new offset value is set
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnOffsetValueChanged(object sender, EventArgs e)
        {
	        // The cast truncates toward zero, so 12.7 becomes 12 and -12.7 becomes -12.
	        var offset = (short)adjustControlOffset.Value;

            // Skipping equal values means pushing the measurement's own values back into the
            // sliders, as a channel switch does, writes nothing and raises no ValuesChanged.
            if (measurement == null || offset == measurement.Offset)
            {
                return;
            }

            measurement.Offset = offset;
            ValuesChanged();
        }

        /// <summary>
        ///   Called when a new thd value is set
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void OnThdValueChanged(object sender, EventArgs e)
        {
	        var thd = (short)adjustControlThd.Value;

	        if (measurement == null || thd == measurement.Thd)
            {
                return;
            }

            measurement.Thd = thd;
			ValuesChanged();
        }

        /// <summary>
        ///   Called when a new gain value is set
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void adjustControlGain_ValueChanged(object sender, EventArgs e)
        {
            // The double is narrowed to float before the comparison, so both sides have the same
            // precision.
            var gain = (float)adjustControlGain.Value;

            if (measurement == null || gain == measurement.Gain)
            {
                return;
            }

            measurement.Gain = gain;
            ValuesChanged();
        }

        /// <summary>
        ///   Called when the combo box output selection is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void comboBoxOutput_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs before the -1 check, so the active slider falls back to the first state entry
            // even when the list is only being cleared.
            comboBoxState.SelectedIndex = 0;
            int channel = comboBoxOutput.SelectedIndex;

            if (channel == -1)
            {
                return;
            }

            measurement.Channel = channel;
            adjustControlLevel.Value = measurement.Level;
            adjustControlOffset.Value = measurement.Offset;
            adjustControlThd.Value = measurement.Thd;
            adjustControlGain.Value = measurement.Gain;

            // Placeholder {0} is the 1-based channel number and {1} is this channel's OutputMps
            // entry. OutputMps must have an entry for every channel index.
            instructions.Text = string.Format(instructionText, channel + 1, HardwareNames.OutputMps[channel]);
        }

        #endregion // Eventhandlers

        #region IShortcutControl Members

        public void Navigate(bool goForward)
        {
            // The state combo is passed first, then the output combo.
            CalibrationController.Navigate(goForward, comboBoxState, comboBoxOutput);
        }

        public void AdjustChange(int step)
        {
            var slider = GetActiveSlider();
            // The step is scaled by the slider's own step size: step -2 with StepSize 0.5 moves
            // the value down by 1.
            slider.Value += step * slider.StepSize;
        }
        #endregion

        private static void SetLimits(AdjustControl adjustControl, IEnumerable<double> limits)
        {
            // Entry 0 is the minimum and entry 1 the maximum, so at least two entries are
            // expected. A null or empty sequence leaves the bounds unchanged.
            var array = limits.AsArray();
            if (array.IsNullOrEmpty())
                return;
            adjustControl.Minimum = array[0];
            adjustControl.Maximum = array[1];
        }

        private void OnStateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clears every mark first, so exactly one slider is marked afterwards.
            adjustControlOffset.IsMarked = false;
            adjustControlThd.IsMarked = false;
            adjustControlLevel.IsMarked = false;
            adjustControlGain.IsMarked = false;

            GetActiveSlider().IsMarked = true;
        }

        private AdjustControl GetActiveSlider()
        {
            // SelectedItem is null until a state has been selected, so this call needs a selection
            // to exist.
            switch (comboBoxState.SelectedItem.ToString())
            {
                case "Offset":
                    return adjustControlOffset;
                case "THD":
                    return adjustControlThd;
                case "Level":
                    return adjustControlLevel;
                case "Gain":
                    return adjustControlGain;
                default:
                    throw new ArgumentException();
            }
        }

        #endregion // METHODS
    }
}
