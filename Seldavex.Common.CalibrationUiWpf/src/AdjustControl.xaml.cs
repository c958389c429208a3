/*
 * Wraps a slider and a label into a value picker whose value snaps to multiples of a step size.
 * UpdateScale copies Minimum, Maximum, StepSize and LargeStep onto the slider. Each slider move
 * goes through sliderAdjust_ValueChanged, which redraws the label, queues ValueChanged and writes
 * the two-way BindingValue. Outside changes to BindingValue come back through UpdateValue into
 * Value. The shared updating flag suppresses the event and the binding write while the control
 * reconfigures its own slider or label.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALNERO.Common.CommonWpfTools.Extentions;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    ///     Interaction logic for AdjustControl.xaml
    /// </summary>
    public partial class AdjustControl
    {
        private double stepSize         = 10;
        private double largeStep        = 20;
        /// <summary>
        /// Format for the label: {0} receives the snapped value and {1} the control's Tag.
        /// </summary>
        private string labelString      = "Value = {0}";

        #region Design-Time Properties:

        /// <summary>
        /// The empty delegate lets ValueChanged be invoked without a null check.
        /// </summary>
        [System.ComponentModel.Category("Action")]
        public event EventHandler ValueChanged = delegate { };

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(AdjustControl), new PropertyMetadata(0.0, UpdateScale));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(AdjustControl), new PropertyMetadata(100.0, UpdateScale));

        public static readonly DependencyProperty BindingValueProperty = DependencyProperty.Register(
            "BindingValue", typeof(double), typeof(AdjustControl), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, UpdateValue));

        public AdjustControl()
        {
            InitializeComponent();
            // Applies the default range of 0 to 100 and the step fields before the handler is
            // attached, so this first setup raises nothing.
            UpdateScale();
            sliderAdjust.IsTabStop = false;
            sliderAdjust.ValueChanged += sliderAdjust_ValueChanged;
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Bindable(true)]
        public string Text
        {
            get { return labelString; }
            set
            {
                // The flag lets the label be redrawn with the new format without raising
                // ValueChanged or writing BindingValue; the handler ignores the null arguments.
                updating = true;
                labelString = value;
                sliderAdjust_ValueChanged( null, null );
                updating = false;
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Behavior")]
        public double Minimum
        {
            get { return (double)GetValue( MinimumProperty ); }
            set { SetValue( MinimumProperty, value ); }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Behavior")]
        public double Maximum
        {
            get { return (double)GetValue( MaximumProperty ); }
            set { SetValue( MaximumProperty, value ); }
        }

        private static void UpdateScale( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs )
        {
            (dependencyObject as AdjustControl)?.UpdateScale();
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Behavior")]
        public double StepSize
        {
            get { return stepSize; }
            set
            {
                stepSize = value;
                UpdateScale();
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Behavior")]
        public double LargeStep
        {
            get { return largeStep; }
            set
            {
                largeStep = value;
                sliderAdjust.LargeChange = largeStep;
            }
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Category("Behavior")]
        public double Value
        {
            // Rounds the slider position to a multiple of stepSize; Convert.ToInt32 rounds halves
            // to even, so with stepSize 10 a slider at 25 reads 20 and one at 35 reads 40. A zero
            // stepSize, or a quotient outside the Int32 range, makes Convert.ToInt32 throw
            // OverflowException.
            get { return Convert.ToInt32( sliderAdjust.Value / stepSize ) * stepSize; }
            set
            {
                double stepAdjustedValue = Convert.ToInt32( value / stepSize ) * stepSize;
                if( sliderAdjust.Value == stepAdjustedValue )
                    return;

                sliderAdjust.Value = stepAdjustedValue;
                // Reads back the snapped value, so BindingValue holds the multiple the slider
                // shows and its change callback then sees a difference of zero.
                BindingValue = Value;
            }
        }

        public bool IsMarked
        {
            get { return isMarked; }
            set
            {
                Background = value ? (Brush)FindResource( "SkyBlue" ) : null;
                label.Foreground = (Brush)( value ? FindResource( "White" ) : FindResource( "Black" ) );
                isMarked = value;
            }
        }

        private bool   updating;
        private bool   isMarked;

        [System.ComponentModel.Bindable( true )]
        [System.ComponentModel.Category( "Behavior" )]
        public double BindingValue
        {
            get { return (double)GetValue( BindingValueProperty ); }
            set { SetValue( BindingValueProperty, value ); }
        }

        private static void UpdateValue( DependencyObject dependencyObject, DependencyPropertyChangedEventArgs eventArgs )
        {
            (dependencyObject as AdjustControl)?.UpdateValue();
        }

        private void UpdateValue()
        {
            double newValue = BindingValue;
            // Differences smaller than one step are ignored: with stepSize 10 and Value 20, a
            // BindingValue of 25 leaves the slider at 20, while 30 moves it.
            if( Math.Abs( Value - newValue ) >= stepSize )   // Because synchronization between offset and target are being fought around
                Value = newValue;
        }

        #endregion

        #region Internal:

        private void UpdateScale()
        {
            updating = true;

            double minimum = Minimum;
            double maximum = Maximum;
            // When Minimum is above Maximum, the slider gets the bounds in ascending order and
            // runs reversed; Minimum 100 and Maximum 0 give a slider spanning 0 to 100 drawn from
            // the other end.
            bool reverseSlider = ( minimum > maximum );

            sliderAdjust.IsDirectionReversed = reverseSlider;
            if( reverseSlider )
            {
                sliderAdjust.Minimum = maximum;
                sliderAdjust.Maximum = minimum;
            }
            else
            {
                sliderAdjust.Minimum = minimum;
                sliderAdjust.Maximum = maximum;
            }
            sliderAdjust.SmallChange = stepSize;
            sliderAdjust.LargeChange = largeStep;

            updating = false;
        }

        private void sliderAdjust_ValueChanged( object sender, System.EventArgs e )
        {
            double newValue = Value;

            try
            {
                label.Content = string.Format( labelString, newValue, Tag );
            }
            catch( FormatException )
            {
                // A malformed format string is shown as it is instead of failing.
                label.Content = labelString;
            }

            // The label is refreshed even during updating; only the notifications below are
            // skipped.
            if( updating ) return;

            // BeginInvoke queues the event, so subscribers run after this handler and the binding
            // write below have finished.
            Dispatcher.BeginInvoke( (Action)( () =>
            {
                ValueChanged( this, new System.EventArgs() );
            } ) );

            // Uses the same one-step threshold as UpdateValue, so moves smaller than a step do not
            // rewrite BindingValue.
            if( Math.Abs(newValue - BindingValue) >= stepSize )   // Because synchronization between offset and target are being fought around
                BindingValue = newValue;
        }

        public void SetLimits( params double[] limits )
        {
            // Exactly two values set the range and show the control; null or any other count
            // leaves the range as it was and passes false to SetVisible.
            bool visibility = ( limits != null && limits.Length == 2 );
            if( visibility )
            {
                Minimum = limits[0];
                Maximum = limits[1];
            }
            this.SetVisible( visibility );
        }
        #endregion
    }
}
