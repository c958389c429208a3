// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: a labelled slider for one calibration value (003's WPF
// AdjustControl is the guide). Value snaps to StepSize; a Minimum above Maximum gives a reversed slider; Text is the
// label's format ({0} = value, {1} = Tag).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.Common.UI.CalibrationUi
{
    public class AdjustControl : UserControl
    {
        readonly System.Windows.Forms.Label label = new System.Windows.Forms.Label { Dock = DockStyle.Top, Height = 16 };
        readonly TrackBar trackBar = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None, AutoSize = false };
        double minimum, maximum = 100, stepSize = 1, largeStep = 10, value;
        string format = "Value = {0}";
        bool updating;

        public event EventHandler ValueChanged = delegate { };

        public AdjustControl()
        {
            Controls.Add(trackBar);
            Controls.Add(label);
            trackBar.ValueChanged += (s, e) =>
            {
                if (!updating)
                {
                    Value = minimum + trackBar.Value * Direction * stepSize;
                }
            };
            trackBar.KeyDown += (s, e) => OnKeyDown(e);
            UpdateScale();
        }

        [Browsable(true)]
        public override string Text
        {
            get => format;
            set
            {
                format = value;
                UpdateLabel();
            }
        }

        public double Minimum
        {
            get => minimum;
            set { minimum = value; UpdateScale(); }
        }

        public double Maximum
        {
            get => maximum;
            set { maximum = value; UpdateScale(); }
        }

        public double StepSize
        {
            get => stepSize;
            set { stepSize = value; UpdateScale(); }
        }

        public double LargeStep
        {
            get => largeStep;
            set { largeStep = value; UpdateScale(); }
        }

        public double Value
        {
            get => Convert.ToInt32(value / stepSize) * stepSize;
            set
            {
                double snapped = Convert.ToInt32(Math.Min(Math.Max(value, Math.Min(minimum, maximum)), Math.Max(minimum, maximum)) / stepSize) * stepSize;
                if (snapped == Value)
                {
                    return;
                }
                this.value = snapped;
                UpdateScale();
                ValueChanged(this, EventArgs.Empty);
            }
        }

        int Direction => minimum > maximum ? -1 : 1;

        void UpdateScale()
        {
            updating = true;
            trackBar.Minimum = 0;
            trackBar.Maximum = Math.Max(1, Convert.ToInt32(Math.Abs(maximum - minimum) / stepSize));
            trackBar.SmallChange = 1;
            trackBar.LargeChange = Math.Max(1, Convert.ToInt32(largeStep / stepSize));
            trackBar.Value = Math.Min(trackBar.Maximum, Math.Max(0, Convert.ToInt32((value - minimum) * Direction / stepSize)));
            updating = false;
            UpdateLabel();
        }

        void UpdateLabel()
        {
            try
            {
                label.Text = string.Format(format ?? string.Empty, Value, Tag);
            }
            catch (FormatException)
            {
                label.Text = format;
            }
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            base.OnForeColorChanged(e);
            label.ForeColor = ForeColor;
        }
    }
}
