/*
 * Binds radio buttons to a shared source. Each button is checked when the source equals its
 * parameter, and a checked button writes its parameter back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public class RadioButtonConverter : MarkupExtension, IValueConverter
    {
        private static RadioButtonConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new RadioButtonConverter());
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isTrue;

            // A parameter whose text parses as a bool, such as "True" or "false", compares the
            // bound bool with that value.
            if (parameter != null && bool.TryParse(parameter.ToString(), out isTrue))
            {
                return (bool)value == isTrue;
            }
            else
            {
                // Otherwise the parameter must be of the source's type, because a string "Right"
                // never equals Dock.Right.
                return value.Equals(parameter);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isTrue;

            if (parameter != null && bool.TryParse(parameter.ToString(), out isTrue))
            {
                // Only a button becoming checked writes its value. Unchecked buttons return
                // DoNothing, so they leave the source alone.
                return value.Equals(true) ? isTrue : Binding.DoNothing;
            }
            else
            {
                return value.Equals(true) ? parameter : Binding.DoNothing;
            }
        }
    }
}
