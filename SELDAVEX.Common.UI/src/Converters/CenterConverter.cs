using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    /// <summary>
    /// Halves a double. For example, an ActualWidth of 120 yields 60.
    /// </summary>
    public class CenterConverter : MarkupExtension, IValueConverter
    {
        private static CenterConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every markup use shares one instance, created on first use.
            return converter ?? (converter = new CenterConverter());
        }

        /// <summary>
        /// Converts a <see cref="System.Double"/> into a <see cref="System.Double"/> equal to half it's value
        /// </summary>
        /// <param name="value">The <see cref="System.Double"/> to be converted</param>
        /// <param name="targetType">The converted value's target type</param>
        /// <param name="parameter">No parameters were supplied in the <see cref="MarkupExtension" /></param>
        /// <param name="culture">The language and calture invariants used in the conversion</param>
        /// <returns>The conversion result value of type <see cref="System.Double"/></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed double. Null or a boxed int throws on this cast, so bind
            // it only to a double property.
            return ((double)value) / 2;
        }

        /// <summary>
        /// Unsupported
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>No return value as function only throws exception</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // I assume that it doesn't make sense to ask for the left-most
            // coordinate by referring to the control's (half of) width?
            throw new NotImplementedException();
        }
    }
}
