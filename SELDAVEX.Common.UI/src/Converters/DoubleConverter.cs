/*
 * Chains two converters: the first one's output is the second one's input. Each converter gets its
 * own configured parameter, and the binding's parameter is ignored.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace SELDAVEX.Common.UI.Converters
{
    public class DoubleConverter : IValueConverter
    {
        public IValueConverter Converter1 { get; set; }
        public object Converter1Parameter { get; set; }

        public IValueConverter Converter2 { get; set; }
        public object Converter2Parameter { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // If either converter is unset, DoNothing leaves the target property at its current
            // value.
            if (this.Converter1 == null || this.Converter2 == null)
            {
                return Binding.DoNothing;
            }

            // Both steps receive the final targetType, not an intermediate type.
            var result = this.Converter1.Convert(value, targetType, this.Converter1Parameter, culture);

            return this.Converter2.Convert(result, targetType, this.Converter2Parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
