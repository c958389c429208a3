/*
 * Maps a boolean binding value to one of three configured values of T, and maps back only by
 * checking for the true value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;

namespace SELDAVEX.Common.UI.Converters
{
    public class BooleanConverter<T> : IValueConverter
    {
        public BooleanConverter(T trueValue, T falseValue, T nullValue)
        {
            this.True = trueValue;
            this.False = falseValue;
            this.Null = nullValue;
        }

        public T True { get; set; }
        public T False { get; set; }
        public T Null { get; set; }

        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives Null, and a boxed true gives True. False, and any value that is not a
            // bool, gives False.
            return value == null ? Null : (value is bool && (bool)value) ? True : False;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns true only when the value is a T equal to True. A null, another type or any
            // other T gives false.
            return value is T && EqualityComparer<T>.Default.Equals((T)value, True);
        }
    }
}
