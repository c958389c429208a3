/*
 * Turns an ISO 8601 date string into display text, either a short date or the general short
 * date-and-time format.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    using SELDAVEX.Common.UI.Extensions;

    public class DateTimeStringToStringConverter : MarkupExtension, IValueConverter
    {
        private static DateTimeStringToStringConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new DateTimeStringToStringConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a string, including null, yields null.
            if (!(value is string))
            {
                return null;
            }

            var dt = ((string)value).ISO8601ToDateTime();

            // The comparison with "ShortDate" ignores case. Both branches format with the current
            // thread culture, and the culture argument is not used.
            return string.Equals("ShortDate", parameter as string, StringComparison.InvariantCultureIgnoreCase) ? dt.ToShortDateString() : string.Format("{0:g}", dt);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
