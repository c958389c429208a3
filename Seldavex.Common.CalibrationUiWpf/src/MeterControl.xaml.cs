/*
 * Displays a double as an integer progress bar and a formatted label. The scale properties rebuild
 * the bar's range through UpdateScale, and every change to Value, Text or the scale ends in
 * OnValueChanged, which maps the value onto that range in steps of Resolution, clamps it and
 * rewrites the label.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ZALNERO.Common.CommonWpfTools.Extentions;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    /// Interaction logic for MeterControl.xaml
    /// </summary>
    public sealed partial class MeterControl : UserControl
    {
        /// <summary>
        /// Defaults to 50.0; the change callback redraws bar and label.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value",
            typeof(double),
            typeof(MeterControl),
            new PropertyMetadata(50.0, (d, e) => (d as MeterControl)?.OnValueChanged()));

        /// <summary>
        /// Composite format string whose {0} gets the value, or "-" when it is NaN.
        /// </summary>
        private string labelString = "Value = {0}";
        private double maximum = 100.0;
        private double minimum;
        private int offset;
        private double resolution = 0.01;

        public MeterControl()
        {
            InitializeComponent();
        }

        [Category("Behavior")]
        [Bindable(true)]
        public string Text
        {
            get { return labelString; }

            set
            {
                if (labelString == value)
                    return;

                labelString = value;

                OnValueChanged();
            }
        }

        [Bindable(true)]
        [Category("Behavior")]
        public double Minimum
        {
            get => minimum;

            set
            {
                minimum = value;
                UpdateScale();
            }
        }

        [Bindable(true)]
        [Category("Behavior")]
        public double Maximum
        {
            get => maximum;

            set
            {
                maximum = value;
                UpdateScale();
            }
        }

        [Bindable(true)]
        [Category("Behavior")]
        public double Resolution
        {
            get => resolution;

            set
            {
                resolution = value;
                UpdateScale();
            }
        }

        public double Value
        {
            get => (double) GetValue(ValueProperty);

            set
            {
                // The write is queued on the control's dispatcher, so a read straight after still
                // returns the previous value until the queued call runs.
                Dispatcher.BeginInvoke(() => SetValue(ValueProperty, value));
            }

        }
        private void UpdateScale()
        {
            // Converts the range into integer steps of Resolution, shifted up by offset so a
            // negative Minimum starts at zero: Minimum -1, Maximum 1 and Resolution 0.01 give
            // offset 100 and a bar range of 0 to 200. A Resolution of zero makes Convert.ToInt32
            // throw OverflowException.
            offset = minimum < 0 ? Convert.ToInt32(Math.Abs(minimum / resolution)) : 0;
            progressBar.Minimum = Convert.ToInt32(minimum / resolution) + offset;
            progressBar.Maximum = Convert.ToInt32(maximum / resolution) + offset;
            OnValueChanged();
        }

        private void OnValueChanged()
        {
            var currentValue = Value;
            // NaN maps to 0 before clamping; on the example scale a Value of 0.5 becomes 50 + 100
            // = 150.
            var progress = double.IsNaN(currentValue) ? 0 : currentValue / resolution + offset;

            if (progress > progressBar.Maximum)
                progress = progressBar.Maximum;
            else if (progress < progressBar.Minimum)
                progress = progressBar.Minimum;

            progressBar.Value = Convert.ToInt32(progress);

            try
            {
                label.Content = string.Format(labelString, double.IsNaN(currentValue) ? "-" : (object)currentValue);
            }
            catch (FormatException)
            {
                // A Text that is not a valid format string is shown as it stands.
                label.Content = labelString;
            }
        }

        private void MeterControl_Load(object sender, EventArgs e)
        {
        }
    }
}
