/*
 * A shared converter that shows an element only when the bound value is false.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public sealed class InverseBooleanToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static InverseBooleanToVisibilityConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new InverseBooleanToVisibilityConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only a boxed false gives Visible. True, null and non-bool values give Collapsed, so
            // null does not count as false.
            return (value as bool?) == false ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
