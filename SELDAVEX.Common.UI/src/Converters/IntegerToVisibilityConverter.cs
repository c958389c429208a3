using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    /// <summary>   An integer to visibility converter. </summary>
    public class IntegerToVisibilityConverter : MarkupExtension, IValueConverter
    {
        private static IntegerToVisibilityConverter converter;

        /// <summary>   Indicates whether the item count is below the given length. </summary>
        /// <param name="value">            The value. </param>
        /// <param name="targetType">       Type of the target. </param>
        /// <param name="parameter">        The length. </param>
        /// <param name="culture">          The culture information in case the conversion is culture specific. </param>
        /// <returns>   The result of the conversion. </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var itemCount = value as int?;
            int itemsToDisplay = 0;
            
            // The limit must come as a string parameter. A missing or non-numeric one always
            // collapses. A null or non-int value counts as 0. With "3", counts 0 to 2 are visible
            // and 3 collapses.
            return int.TryParse(parameter as string, out itemsToDisplay) ? (itemCount.GetValueOrDefault() < itemsToDisplay ? Visibility.Visible : Visibility.Collapsed) : Visibility.Collapsed;
        }

        /* Not supported but required */
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new IntegerToVisibilityConverter());
        }  
    }
}
