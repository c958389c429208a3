/*
 * A shared converter that shows an element only when the bound value is true.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELDAVEX.Common.UI.Converters
{
    using System.Windows.Markup;

    public sealed class BooleanToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static BooleanToVisibilityConverter converter;

        public BooleanToVisibilityConverter()
        {
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Lazily creates one static instance, and every XAML use shares it.
            return converter ?? (converter = new BooleanToVisibilityConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "as bool?" cast turns non-bool values into null, so only a boxed true gives
            // Visible. False, null and other types give Collapsed.
            return (value as bool?) == true ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }
}
