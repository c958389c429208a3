/*
 * Formats a ProgressBar's position within its range as a percentage with one decimal, such as
 * "25.0%".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public class ProgressBarToPercentConverter : MarkupExtension, IMultiValueConverter
    {
        private static ProgressBarToPercentConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new ProgressBarToPercentConverter());
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || !values.Any())
            {
                return Binding.DoNothing;
            }

            // Only the first element is read, and it must be the ProgressBar itself.
            var bar = values[0] as ProgressBar;

            if (bar == null)
            {
                return Binding.DoNothing;
            }

            var minimum = bar.Minimum;
            var maximum = bar.Maximum;

            // The position is normalised to the bar's range: Minimum 0, Maximum 200 and Value 50
            // give 0.25, which becomes "25.0%" with the current culture's separator.
            var value = (bar.Value - minimum) / (maximum - minimum);

            return string.Format("{0:N1}%", value * 100);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
