using System;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.Partials;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Hardware;
using ZALNERO.Common.UI.CalibrationUi.Measurements;

namespace ZALNERO.Mars.CalibrationAD226.Hardware
{
    /// <summary>
    /// The Output Calibration measurement
    /// </summary>
    public partial class OutputCalibrationNoThd : CalibrationControl, ICalibrationControl
    {
        private IOutputCalibration measurement;
        private readonly string instructionText;

        /// <summary>
        /// Raised when the offset or gain of the selected channel changes
        /// </summary>
        public event ValuesChangedDelegate ValuesChanged = () => { };

        /// <summary>
        /// Constructor
        /// </summary>
        public OutputCalibrationNoThd()
        {
            InitializeComponent();
            // The designer text is kept as a format template. Each channel change fills it with
            // the 1-based channel number and that channel's name, so it must be read before the
            // first change overwrites it.
            instructionText = instructionsControl.Text;
        }

        /// <summary>
        /// Initialize the user control components with the calibration measurement. 
        /// </summary>
        /// <param name="newHardware">Hardware</param>
        public void Activate(IGeneralHardware newHardware)
        {
            measurement = Activate<IOutputCalibration>(newHardware);
            Init();
        }

        /// <summary>
        /// Init
        /// </summary>
        /// <remarks>
        /// One can call this method repeatedly to reinitialize the instance
        /// </remarks>
        private void Init()
        {
            Enabled = true;
            measurement.Start();

            comboBoxOutput.Items.Clear();
            for (int i = 0; i < measurement.ChannelCount; ++i)
            {
                comboBoxOutput.Items.Add(string.Format("Channel {0}", i + 1));
            }
            // Setting the index raises comboBoxOutput_SelectedIndexChanged. That handler selects
            // channel 0 in the measurement and loads its values into the three controls.
            comboBoxOutput.SelectedIndex = 0;

            adjustControlLevel.Value = 0.0;
            adjustControlOffset.Select();
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns>string Output</returns>
        public override string ToString()
        {
            return "Output";
        }

        private void adjustControlLevel_ValueChanged(object sender, EventArgs e)
        {
            // Level moves in steps of 60 between -120 and 0, so the values seen here are 0, -60
            // and -120.
            int newOutputLevel = Convert.ToInt32(adjustControlLevel.Value);
            // Nothing is written back when the value already equals the measurement's, as after
            // the controls were loaded from it.
            if (newOutputLevel != measurement.Level)
            {
                measurement.Level = newOutputLevel;
            }
        }

        private void adjustControlOffset_ValueChanged(object sender, EventArgs e)
        {
            // The cast truncates. The offset range of 3600 to 4000 fits in a short.
            short newOutputOffset = (short)adjustControlOffset.Value;
            if (newOutputOffset != measurement.Offset)
            {
                measurement.Offset = newOutputOffset;
                // Only offset and gain changes raise ValuesChanged. Level changes do not.
                ValuesChanged();
            }
        }

        private void adjustControlGain_ValueChanged(object sender, EventArgs e)
        {
            float newOutputGain = (float)adjustControlGain.Value;
            // The tolerance is half the gain step of 0.001: a float gain compared with a double
            // value would seldom match exactly, and a one-step change must still be written.
            if (Math.Abs(newOutputGain - measurement.Gain) > 0.0005)
            {
                measurement.Gain = newOutputGain;
                ValuesChanged();
            }
        }


        private void comboBoxOutput_SelectedIndexChanged(object sender, EventArgs e)
        {
            int newIndex = comboBoxOutput.SelectedIndex;
            // The channel must be set first so that Level, Offset and Gain below are read for the
            // new channel.
            measurement.Channel = newIndex;

            // Update the GUI values - update the reading
            adjustControlLevel.Value = measurement.Level;
            adjustControlOffset.Value = measurement.Offset;
            adjustControlGain.Value = measurement.Gain;

            // HardwareNames.OutputMps needs an entry for every channel index.
            instructionsControl.Text = string.Format(instructionText, newIndex + 1, HardwareNames.OutputMps[newIndex]);
        }

        private void adjustControlGain_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None)
            {
                // ENTER pressed - go to next output channel

                if (adjustControlLevel.Value == -120.0)
                {
                    // Already at the last line - go to next 
                    SelectNextComboItem(comboBoxOutput);
                    adjustControlLevel.Value = 0.0;
                    adjustControlOffset.Select();
                }
                else
                {
                    adjustControlLevel.Select();
                }
            }
        }

        /// <summary>
        /// Base class method
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Key event arguments</param>
        protected override void OnEventKeyDown(object sender, KeyEventArgs e)
        {
            // Keys come here from the level and offset controls. Digits 1 and 2 jump straight to
            // the first and second channel.
            base.OnEventKeyDown(sender, e);

            switch (e.KeyCode)
            {
                case Keys.D1:
                    comboBoxOutput.SelectedIndex = 0;
                    break;

                case Keys.D2:
                    comboBoxOutput.SelectedIndex = 1;
                    break;
            }
        }

        private void comboBoxOutput_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None)
            {
                // ENTER pressed - go to next output channel
                adjustControlLevel.Select();
            }
        }
    }
}
