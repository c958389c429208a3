// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the base of a WinForms calibration page (003's WPF
// CalibrationController and ShortcutControlExtentions are the guide).
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.UI.CalibrationUi.Measurements;

namespace ZALNERO.Common.UI.CalibrationUi
{
    public class CalibrationControl : UserControlBase
    {
        readonly MeasurementController controller = new MeasurementController();

        public Control Ui => this;

        /// <summary>Creates the measurement this page runs; Deactivate stops it.</summary>
        protected T Activate<T>(IGeneralHardware hardware) where T : class, IMeasurement
        {
            return controller.Activate<T>(hardware);
        }

        public virtual void Deactivate()
        {
            controller.Deactivate();
        }

        /// <summary>Lays out the page's nested panels when it is put in place (Mono leaves a panel that was resumed
        /// without a layout pass unarranged).</summary>
        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            LayOut(this);
        }

        static void LayOut(Control control)
        {
            foreach (Control child in control.Controls)
            {
                LayOut(child);
            }
            control.PerformLayout();
        }

        /// <summary>Return moves to the next input of the page, Shift+Return to the previous one.</summary>
        protected virtual void OnEventKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return && (e.Modifiers == Keys.None || e.Modifiers == Keys.Shift))
            {
                SelectNextControl(sender as Control ?? ActiveControl, e.Modifiers == Keys.None, true, true, true);
                e.Handled = true;
            }
        }

        /// <summary>Selects the next item; false (nothing changes) on the last one.</summary>
        protected static bool SelectNextComboItem(System.Windows.Forms.ComboBox comboBox)
        {
            if (comboBox.SelectedIndex < comboBox.Items.Count - 1)
            {
                comboBox.SelectedIndex++;
                return true;
            }
            return false;
        }
    }
}
