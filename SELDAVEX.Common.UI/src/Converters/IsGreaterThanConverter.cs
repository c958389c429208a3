/*
 * Tests whether a bound int, double or string is greater than the converter parameter. The
 * parameter must be a string: a typed numeric parameter fails the "as string" cast and leads to
 * DoNothing.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public class IsGreaterThanConverter : MarkupExtension, IValueConverter
    {
        private static IsGreaterThanConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new IsGreaterThanConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Binding.DoNothing;
            }

            if (value is int)
            { 
                int iParam;
                // Value 5 with parameter "3" gives true. An unparseable parameter falls through
                // the later checks to DoNothing.
                if (int.TryParse(parameter as string, out iParam))
                {
                    return (int)value > iParam;
                }
            }

            if (value is double)
            {
                double dParam;
                // TryParse without a format provider uses the current culture, so a decimal
                // separator in the parameter must match it.
                if (double.TryParse(parameter as string, out dParam))
                {
                    return (double)value > dParam;
                }
            }

            var sValue = value as string;
            if (sValue != null)
            {
                // This is a culture-sensitive string ordering. A null parameter compares as
                // smaller, so any string gives true.
                return sValue.CompareTo(parameter) > 0;
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
