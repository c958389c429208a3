#region // Used namespaces

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.CommonTools.CollectionTools;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
    /// <summary>
    ///   Interaction logic for OutputCalibration2.xaml
    /// </summary>
    public partial class OutputCalibration2 : ICalibrationControl, IShortcutControl
    {
        #region // GLOBAL DECLARATIONS

        private IOutputCalibration measurement;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly string instructionText;
        /// <summary>
        /// Null when the hardware has no probe status interface. In that case the screen is never
        /// locked.
        /// </summary>
        private IProbeShoulderBoxStatus probeShoulderBoxStatus;
        /// <summary>
        /// Order 0, -20, -60, -120 dB. Navigate steps through this order, and AdjustChange maps
        /// indices 0, 1 and 2 to offset, THD and gain.
        /// </summary>
        private readonly RadioButton[] levelBoxes;

    	private readonly TextBlock instructionsElement;

        #endregion // DECLARATIONS

        #region // CONSTRUCTOR

        /// <summary>
        ///   Initializes a new instance of the <see cref="OutputCalibration2" /> class.
        /// </summary>
        public OutputCalibration2()
        {
            InitializeComponent();
	        // FirstOrDefault tolerates a missing TextBlock. instructionText is then left null.
	        instructionsElement = instructionsControl.FindChildren<TextBlock>().FirstOrDefault();
            if (instructionsElement != null)
            {
                instructionText = instructionsElement.Text;
            }
            SetupRadioButtonTags();

            levelBoxes = new RadioButton[] { radioButton0dB, radioButton20dB, radioButton60dB, radioButton120dB };
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref="OutputCalibration2" /> class.
        /// </summary>
        /// <param name="instructionText">The instruction text.</param>
        public OutputCalibration2(string instructionText)
            : this()
        {
            this.instructionText = instructionText;
        }

        private void SetupRadioButtonTags()
        {
            // Tags hold the level in dB as boxed ints; radioButtonlevel_CheckedChanged unboxes
            // them with an int cast, so other tag types would throw.
            radioButton120dB.Tag = -120;
            radioButton60dB.Tag = -60;
            radioButton20dB.Tag = -20;
            radioButton0dB.Tag = 0;
        }

        #endregion // CONSTRUCTOR

        #region // METHODS

        #region // Public Methods

        /// <summary>
        ///   Activates the calibration control.
        /// </summary>
        /// <param name="hardware">The hardware to calibrate.</param>
        public void Activate(IGeneralHardware hardware)
        {
            measurement = calibrationController.Activate<IOutputCalibration>(hardware);

			probeShoulderBoxStatus = hardware.GetInterface<IProbeShoulderBoxStatus>();
			if (probeShoulderBoxStatus != null)
			{
				// Subscribed on every Activate and removed in Deactivate, so repeated activations
				// do not stack handlers.
				probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged += Setup_ProbeShoulderBoxStatusChanged;
			}

			// With a probe attached, the measurement is not started and the screen stays disabled
			// until the status event reports the probe removed.
			if (probeShoulderBoxStatus == null || !probeShoulderBoxStatus.ProbeStatusOn)
			{
				Init();
			}
			else
			{
				IsEnabled = false;
				MessageBoxMaster.Show(Properties.Resources.RemovePrope, string.Empty, MessageBoxButton.OK,
				                      MessageBoxImage.None);
			}

        }

    	/// <summary>
        ///   Deactivates the calibration controll.
        /// </summary>
        public void Deactivate()
        {
			if (probeShoulderBoxStatus != null)
			{
				probeShoulderBoxStatus.ProbeShoulderBoxStatusChanged -= Setup_ProbeShoulderBoxStatusChanged;
			}
        	calibrationController.Deactivate();
            measurement = null;
        }

		private void Init()
		{
			IsEnabled = true;
			// Also called from the probe status handler, so a probe removal re-enables the screen,
			// restarts the measurement and rebuilds the channel list.
			measurement.Start();

			comboBoxOutput.Items.Clear();
			for (int channel = 0; channel < measurement.ChannelCount; channel++)
			{
				comboBoxOutput.Items.Add(string.Format(Properties.Resources.ChannelNumber, channel + 1));
			}

			// Selecting index 0 loads channel 0 and checks the 0 dB button through the selection
			// handler.
			comboBoxOutput.SelectedIndex = 0;
			radioButton0dB.Focus();
			adjustControlOffset.Focus();
		}

    	/// <summary>
    	/// No default delegate here, so every raise is guarded by a null check.
    	/// </summary>
    	public event ValuesChangedDelegate ValuesChanged;

        /// <summary>
        /// Creates and returns a string representation of the current object.
        /// </summary>
        /// <returns>
        /// A string representation of the current object.
        /// </returns>
        public override string ToString()
        {
            return Properties.Resources.Output;
        }

    	#endregion // Public Methods

        #region // Eventhandlers
        
        /// <summary>
        ///   Called when a new offset value is set
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void adjustControlOffset_ValueChanged(object sender, EventArgs e)
        {
	        var offset = (short) adjustControlOffset.Value;

            if (measurement == null || offset == measurement.Offset)
            {
                return;
            }

            measurement.Offset = offset;
			if (ValuesChanged != null)
			{
				ValuesChanged();
			}
        }

        /// <summary>
        ///   Called when a new thd value is set
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void adjustControlThd_ValueChanged(object sender, EventArgs e)
        {
	        var thd = (short)adjustControlThd.Value;

            if (measurement == null || thd == measurement.Thd)
            {
                return;
            }

            measurement.Thd = thd;
			if (ValuesChanged != null)
			{
				ValuesChanged();
			}
        }

        /// <summary>
        ///   Called when a new gain value is set
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void adjustControlGain_ValueChanged(object sender, EventArgs e)
        {

            var gain = (float)adjustControlGain.Value;

            if (measurement == null || gain == measurement.Gain)
            {
                return;
            }

            measurement.Gain = gain;
			if (ValuesChanged != null)
			{
				ValuesChanged();
			}
        }

        /// <summary>
        ///   Called when the combo box output selection is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void comboBoxOutput_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            int channel = comboBoxOutput.SelectedIndex;

            if (channel == -1)
            {
                return;
            }

            measurement.Channel = channel;
            // Checking 0 dB first sets the measurement level and enables only the offset slider;
            // then the slider values are loaded for the new channel.
            radioButton0dB.IsChecked = true;
            adjustControlOffset.Value = measurement.Offset;
            adjustControlThd.Value = measurement.Thd;
            adjustControlGain.Value = measurement.Gain;

            // Placeholder {0} is the 1-based channel number, {1} this channel's OutputMps entry
            // and {2} the output voltage name.
            instructionsElement.Text = String.Format(instructionText, (channel + 1).ToString(), HardwareNames.OutputMps[channel], HardwareNames.OutputVoltage);

        }
		
    	/// <summary>
    	/// Called when probe box or shoulder probe status has changed.
    	/// </summary>
    	/// <param name="probeStatusOn">Indicates whether probe status is on or off</param>
    	/// <param name="shoulderBoxStatusOn">Indicates whether shoulder box status is on or off</param>
    	private void Setup_ProbeShoulderBoxStatusChanged(bool probeStatusOn, bool shoulderBoxStatusOn)
		{
			// Queued on the control's dispatcher, because the handler touches IsEnabled, the
			// message box and the measurement. The shoulder box flag is ignored; only the probe
			// status locks or unlocks the screen, and a change while the probe stays off leaves the
			// running measurement and selection as they are.
			Dispatcher.BeginInvoke(new Action(() =>
				                                  {
					                                  if (probeStatusOn)
					                                  {
						                                  if (measurement != null)
						                                  {
							                                  // The measurement is stopped before the screen is
							                                  // locked. It restarts only through Init once the
							                                  // probe is gone.
							                                  measurement.Stop();
						                                  }

						                                  IsEnabled = false;
						                                  MessageBoxMaster.Show(Properties.Resources.RemovePrope,
						                                                        string.Empty, MessageBoxButton.OK,
						                                                        MessageBoxImage.None);
					                                  }
					                                  else if (!IsEnabled)
					                                  {
						                                  Init();
					                                  }
				                                  }));
			
		}

        private void radioButtonlevel_CheckedChanged(object sender, EventArgs e)
        {
            // Wired to both Checked and Unchecked, so it runs for the button being cleared as well
            // as the one being set.
            int level = (int)((sender as RadioButton).Tag);
            measurement.Level = level;

            // Each level unlocks one slider: 0 dB offset, -20 dB THD, -60 dB gain; -120 dB unlocks
            // none.
            switch (level)
            {
                case (-120):
                    {
                        adjustControlGain.IsEnabled = false;
                        adjustControlOffset.IsEnabled = false;
                        adjustControlThd.IsEnabled = false;
                        break;
                    }
                case (-60):
                    {
                        adjustControlGain.IsEnabled = true;
                        adjustControlOffset.IsEnabled = false;
                        adjustControlThd.IsEnabled = false;
                        adjustControlGain.Focus();
                        break;
                    }
                case (-20):
                    {
                        adjustControlGain.IsEnabled = false;
                        adjustControlOffset.IsEnabled = false;
                        adjustControlThd.IsEnabled = true;
                        adjustControlThd.Focus();
                        break;
                    }
                case (0):
                    {
                        adjustControlGain.IsEnabled = false;
                        adjustControlOffset.IsEnabled = true;
                        adjustControlThd.IsEnabled = false;
                        adjustControlOffset.Focus();
                        break;
                    }
            }
        }

        #endregion // Eventhandlers

        #region IShortcutControl Members

        public void Navigate(bool goForward)
        {
            // Returns -1 when no button is checked. Forward then lands on 0 dB, and backward moves
            // to the previous channel.
            int index = EnumerableExtentions.IndexOf(levelBoxes, button => button.IsChecked == true);
            if (goForward)
            {
                if (++index < levelBoxes.Length)
                {
                    levelBoxes[index].IsChecked = true;
                }
                else
                {
                    // Past -120 dB, the next channel is selected, which restarts at 0 dB. The last
                    // channel makes this a no-op.
                    index = comboBoxOutput.SelectedIndex + 1;
                    if (index < comboBoxOutput.Items.Count)
                    {
                        comboBoxOutput.SelectedIndex = index;
                    }
                }
            }
            else
            {
                if (--index >= 0)
                {
                    levelBoxes[index].IsChecked = true;
                }
                else
                {
                    // Before 0 dB, the previous channel is selected, which also starts at 0 dB
                    // rather than -120 dB.
                    index = comboBoxOutput.SelectedIndex - 1;
                    if (index >= 0)
                    {
                        comboBoxOutput.SelectedIndex = index;
                    }
                }
            }
        }

        public void AdjustChange(int step)
        {
            int index = EnumerableExtentions.IndexOf(levelBoxes,
                                                     button => button.IsChecked == true);
            // The index follows the levelBoxes order. At -120 dB (index 3) or with none checked,
            // no slider moves.
            switch (index)
            {
                case 0:
                    adjustControlOffset.Value += step;
                    break;
                case 1:
                    adjustControlThd.Value += step;
                    break;
                case 2:
                    // Gain moves in thousandths: step 3 adds 0.003.
                    adjustControlGain.Value += .001 * step;
                    break;
            }
        }
        #endregion
        #endregion // METHODS
    }
}
