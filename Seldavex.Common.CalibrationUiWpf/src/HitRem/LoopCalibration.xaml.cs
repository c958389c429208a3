/*
 * Lets the user set a loop calibration value on the hardware with a slider and an uncalibrated
 * check box, with the page title and instructions chosen from the input transducer. Activate gets
 * the ILoopCalibration from the CalibrationController, tells it the transducer and sets the check
 * box from the stored value; Deactivate hands control back to the controller. A value of 0 stands
 * for uncalibrated: checking the box stops the measurement and writes 0, while unchecking replaces
 * a 0 with the default and restarts it. Slider changes reach the measurement and ValuesChanged
 * only when the value actually differs.
 */
using System;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HitRem;
using ZALNERO.Common.GeneralHardware.HitRem.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.HitRem
{
    public partial class LoopCalibration : ICalibrationControl, IShortcutControl
    {
        #region Fields

        /// <summary>
        /// Null until Activate; every handler that uses it returns early while it is null.
        /// </summary>
        private ILoopCalibration measurement;
        private readonly CalibrationController calibrationController = new CalibrationController();
        private readonly string title;
        private readonly InputTransducer inputTransducer;
        private readonly short defaultValue;

        #endregion Fields

        #region Events
        public event ValuesChangedDelegate ValuesChanged = () => { };
        #endregion Events

        #region Constructors

        /// <summary>
        /// minimum and maximum bound the slider, and defaultValue is both its start value and what
        /// a calibrated state falls back to when the stored value is 0. canUncalibrate only
        /// decides, in Activate, whether a stored 0 checks the uncalibrated box.
        /// </summary>
        public LoopCalibration(InputTransducer inputTransducer, string plugName = null, bool canUncalibrate = true, short minimum = 9000, short maximum = 16000,
                               short defaultValue = 12500)
        {
            CanUncalibrate = canUncalibrate;
            DataContext = this;
            InitializeComponent();
            adjustControl.Minimum = minimum;
            adjustControl.Maximum = maximum;
            adjustControl.Value = defaultValue;
            this.inputTransducer = inputTransducer;
            this.defaultValue = defaultValue;
            // A transducer not listed here leaves title null, so ToString returns null and the
            // instructions are left unchanged.
            switch (inputTransducer)
            {
                case InputTransducer.LoopTestbox:
                    title = Properties.Resources.HitRem_LoopTestbox;
                    instructionsControl.Text = Properties.Resources.HitRemInstr_LoopTestbox;
                    break;
                case InputTransducer.LoopFlatFrequencyPlugin:
                    title = Properties.Resources.HitRem_LoopFF;
                    instructionsControl.Text = Properties.Resources.HitRemInstr_LoopFF;
                    break;
                case InputTransducer.LoopTmfsPlugin:
                    title = Properties.Resources.HitRem_LoopTmfs;
                    instructionsControl.Text = string.Format(Properties.Resources.HitRemInstr_LoopTmfs, plugName ?? "\"FF Loop\"");
                    break;
            }
        }

        #endregion Constructors

        #region Operations

        public void Activate(IGeneralHardware hardware)
        {
            measurement = calibrationController.Activate<ILoopCalibration>(hardware);
            measurement.InputTransducer = inputTransducer;
            // A stored 0 checks the box only when CanUncalibrate is true; otherwise
            // UpdateMeasurementStatus below replaces the 0 with defaultValue and starts the
            // measurement.
            checkBoxUncalibrated.IsChecked = measurement.CalibrationValue == 0 && CanUncalibrate;
            UpdateMeasurementStatus();
        }

        public void Deactivate()
        {
            calibrationController.Deactivate();
        }

        public override string ToString()
        {
            return title;
        }

        private void adjustControl_ValueChanged(object sender, EventArgs e)
        {
            if (measurement == null)
            {
                return;
            }
            // Convert.ToInt16 rounds to the nearest integer, so a slider value of 12500.6 becomes
            // 12501.
            short value = Convert.ToInt16(adjustControl.Value);
            // UpdateMeasurementStatus also sets the slider, which can lead back here; this
            // comparison stops the same value from being written again or raising ValuesChanged.
            if (value != measurement.CalibrationValue)
            {
                measurement.CalibrationValue = value;
                ValuesChanged();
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

            // IsChecked is nullable, so only an explicit true counts as uncalibrated.
            if (checkBoxUncalibrated.IsChecked == true)
            {
                measurement.Stop();
                measurement.CalibrationValue = 0;
            }
            else
            {
                // On unchecking, a 0 is replaced by defaultValue, so the measurement never
                // restarts at the uncalibrated value.
                if (measurement.CalibrationValue == 0 || double.IsNaN(measurement.CalibrationValue))
                {
                    measurement.CalibrationValue = defaultValue;
                }
                adjustControl.Value = measurement.CalibrationValue;
                measurement.Start();
            }
            adjustControl.IsEnabled = checkBoxUncalibrated.IsChecked != true;
        }

        #endregion Operations

        #region ICalibrationControl Members
        public bool CanUncalibrate { get; }

        public void Navigate(bool goForward)
        {
        }

        /// <summary>
        /// A positive step lowers the slider value by that many units, e.g. step 10 moves 12500 to
        /// 12490.
        /// </summary>
        public void AdjustChange(int step)
        {
            adjustControl.Value -= step;
        }
        #endregion ICalibrationControl Members
    }
}
