/*
 * Converts between an enum value and its text or integer form, with the enum type passed as the
 * converter parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public class EnumConverter : MarkupExtension, IValueConverter
    {
        private static EnumConverter converter;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Enum ret = null;
            if (parameter is Type)
            {
                // Enum.Parse accepts both names and numeric strings; with typeof(Dock), "Right"
                // gives Dock.Right. Without a Type parameter, null is returned.
                ret = (Enum)Enum.Parse((Type)parameter, value.ToString());
            }

            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result = 0;

            if (parameter is Type)
            {
                // The unboxing cast yields the numeric value, so Dock.Right becomes 2. Without a
                // Type parameter, 0 is returned.
                result = (int)Enum.Parse((Type)parameter, value.ToString());
            }

            return result;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new EnumConverter());
        }
    }
}
