/*
 * Shows a microphone calibration page with a slider for the calibration level, a meter for the
 * level the hardware reports, a 250 Hz or 1000 Hz choice and an uncalibrated check box. The
 * constructor picks title and instructions from the input transducer and rejects any transducer it
 * does not list. Activate fetches IMicrophoneCalibration from the CalibrationController,
 * subscribes to measured reference levels and pushes transducer and frequency to it. Deactivate
 * unsubscribes, releases the controller and clears the measurement, so the handlers do nothing
 * until the next Activate. NaN in CalibrationLevel stands for uncalibrated, and level changes are
 * reported through ValuesChanged.
 */
using System;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.HitRem
{
    public partial class MicrophoneCalibration : ICalibrationControl, IShortcutControl
    {
        #region Fields

        /// <summary>
        /// Null before Activate, after Deactivate, and when the control was disabled at Activate;
        /// the handlers check it and return.
        /// </summary>
        private IMicrophoneCalibration measurement;
        private string title;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly InputTransducer inputTransducer;
        private readonly bool canUncalibrate;

        #endregion Fields

        #region Events
        public event ValuesChangedDelegate ValuesChanged = () => { };
        #endregion Events

        #region Constructors
        /// <summary>
        /// When canUncalibrate is false the uncalibrated check box is hidden, and in Activate a NaN
        /// level will not check it.
        /// </summary>
        public MicrophoneCalibration(InputTransducer inputTransducer, bool canUncalibrate = true)
        {
            InitializeComponent();
            checkBoxUncalibrated.SetVisible(canUncalibrate);
            switch (inputTransducer)
            {
                case InputTransducer.MicrophoneTestboxReference:
                    SetStandardInstructions(Properties.Resources.HitRem_MicTestboxRef);
                    break;

                case InputTransducer.MicrophoneTestboxCoupler2:
                    SetStandardInstructions(Properties.Resources.HitRem_MicTestboxCoupler2, Properties.Resources.CouplerCalibrationWarning);
                    break;

                case InputTransducer.MicrophoneAuxiliarySocket1:
                    SetStandardInstructions(Properties.Resources.HitRem_MicAuxCoupler1);
                    break;
                case InputTransducer.MicrophoneAuxiliarySocket2:
                    SetStandardInstructions(Properties.Resources.HitRem_MicAuxCoupler2);
                    break;
                case InputTransducer.MicrophoneBkPremRefFree:
                    SetStandardInstructions(Properties.Resources.HitRem_MicBkReference);
                    break;
                case InputTransducer.MicrophoneBkPremCoupler:
                    SetStandardInstructions(Properties.Resources.HitRem_MicBkCoupler);
                    break;
                // The in-situ cases set title and instructions directly, using one shared
                // instruction text for both ears instead of the standard microphone format.
                case InputTransducer.MicrophoneInsituLeftRef:
                    title = Properties.Resources.HitRem_MicInsituLeftRef;
                    instructionsControl.Text = Properties.Resources.HitRemInstr_MicInsituRef;
                    break;
                case InputTransducer.MicrophoneInsituRightRef:
                    title = Properties.Resources.HitRem_MicInsituRightRef;
                    instructionsControl.Text = Properties.Resources.HitRemInstr_MicInsituRef;
                    break;
                case InputTransducer.MicrophoneRoomMonitoring:
                    SetStandardInstructions(Properties.Resources.HitRem_RoomMonitor);
                    break;
                case InputTransducer.CalibrationCheckLeftEar:
                    SetStandardInstructions(Properties.Resources.HitRem_CalibrationCheckLeft);
                    break;
                case InputTransducer.CalibrationCheckRightEar:
                    SetStandardInstructions(Properties.Resources.HitRem_CalibrationCheckRight);
                    break;
                default:
                    // Any transducer not listed above is rejected, so every constructed control
                    // has a title.
                    throw new ArgumentException();
            }
            this.inputTransducer = inputTransducer;
            this.canUncalibrate = canUncalibrate;
            meterControlMeasured.Value = 0;
        }

        /// <summary>
        /// Stores the title and puts it into the standard microphone instruction format with each
        /// '&amp;' doubled; the stored title keeps single ones.
        /// </summary>
        private void SetStandardInstructions(string title)
        {
            this.title = title;
            instructionsControl.Text = string.Format(Properties.Resources.HitRemInstr_Mic, title.Replace("&", "&&"));
        }

        /// <summary>
        /// Newlines in the title become spaces in both the stored title and the instructions, and
        /// extraText goes in front of the standard text, e.g. the coupler warning before the
        /// Coupler 2 instructions.
        /// </summary>
        private void SetStandardInstructions(string title, string extraText)
        {
            SetStandardInstructions(title.Replace("\n", " "));
            instructionsControl.Text = extraText + instructionsControl.Text;
        }


        #endregion Constructors

        #region Operations

        public void Activate(IGeneralHardware hardware)
        {
            // A disabled control hides the meter, slider and frequency choice and never fetches a
            // measurement, so the other methods stop at their null checks.
            if (!IsEnabled)
            {
                meterControlMeasured.SetVisible(false);
                adjustControl.SetVisible(false);
                calibratorFrequency.SetVisible(false);
                instructionsControl.Text = "Please connect microphone and restart the calibration program";

                return;
            }
            measurement = calibrationController.Activate<IMicrophoneCalibration>(hardware);
            measurement.MeasuredReferenceLevel += measurement_MeasuredReferenceLevel;
            measurement.InputTransducer = inputTransducer;
            double calibrationLevel = measurement.CalibrationLevel;
            // NaN is the uncalibrated level, but it checks the box only when uncalibrating is
            // allowed; otherwise UpdateMeasurementStatus turns it into 0 and starts measuring.
            checkBoxUncalibrated.IsChecked = double.IsNaN(calibrationLevel) && canUncalibrate;

            // Sends the currently selected frequency to the newly fetched measurement, because the
            // radio buttons may have been set before it existed.
            OnFrequencyChanged(null, null);
            UpdateMeasurementStatus();
        }

        public void Deactivate()
        {
            if (measurement != null)
            {
                measurement.MeasuredReferenceLevel -= measurement_MeasuredReferenceLevel;
            }
            calibrationController.Deactivate();
            measurement = null;
        }

        public override string ToString()
        {
            return title;
        }

        private void measurement_MeasuredReferenceLevel(double level)
        {
            if (meterControlMeasured != null)
            {
                // A NaN level shows as 0 on the meter.
                meterControlMeasured.Value = double.IsNaN(level) ? 0 : level;
            }
        }

        private void adjustControl_ValueChanged(object sender, EventArgs e)
        {
            if (measurement == null)
            {
                return;
            }
            double value = adjustControl.Value;
            // Compares with the stored level rounded to one decimal. A stored 94.04 rounds to
            // 94.0, so a slider at 94.0 writes nothing and raises no ValuesChanged. This also
            // keeps the slider update in UpdateMeasurementStatus from overwriting the stored
            // level.
            if (Math.Abs(value - Math.Round(measurement.CalibrationLevel, 1)) > 0.0001)
            {
                measurement.CalibrationLevel = value;
                ValuesChanged();
            }
        }

        private void OnFrequencyChanged(object sender, EventArgs e)
        {
            if (measurement == null)
            {
                return;
            }

            // Any state other than 250 Hz checked, including null, selects 1000 Hz.
            int frequency = radioButton250Hz.IsChecked == true ? 250 : 1000;
            if (frequency != measurement.Frequency)
            {
                measurement.Frequency = frequency;
            }
        }

        private void checkBoxUncalibrated_CheckedChanged(object sender, EventArgs e)
        {
            UpdateMeasurementStatus();
            ValuesChanged();
        }

        private void UpdateMeasurementStatus()
        {
            if (measurement == null)
            {
                return;
            }

            // Uncalibrated stops the measurement and stores NaN. Calibrated turns a NaN into 0,
            // shows it on the slider, starts the measurement and moves focus to the slider.
            if (checkBoxUncalibrated.IsChecked == true)
            {
                measurement.Stop();
                measurement.CalibrationLevel = double.NaN;
            }
            else
            {
                if (double.IsNaN(measurement.CalibrationLevel))
                {
                    measurement.CalibrationLevel = 0;
                }
                adjustControl.Value = measurement.CalibrationLevel;
                measurement.Start();
                adjustControl.Focus();
            }
            adjustControl.IsEnabled = checkBoxUncalibrated.IsChecked != true;
            meterControlMeasured.IsEnabled = checkBoxUncalibrated.IsChecked != true;
            // The meter is reset to 0 on each change, so it shows no stale reading until the next
            // reported level.
            meterControlMeasured.Value = 0;
        }

        #endregion Operations

        #region ICalibrationControl Members

        public void Navigate(bool goForward)
        {
        }

        public void AdjustChange(int step)
        {
            // Each step moves the level by 0.1, e.g. step -3 turns 94.0 into 93.7.
            adjustControl.Value += 0.1 * step;
        }
        #endregion ICalibrationControl Members
    }
}
