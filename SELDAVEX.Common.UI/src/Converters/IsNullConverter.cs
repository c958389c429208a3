using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    public class IsNullConverter : MarkupExtension, IValueConverter
    {
        private static IsNullConverter converter;

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the target property, as a type reference (Type in Visual Basic).</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>This method returns a Boolean.  True if the value is null; otherwise it returns false.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any non-null value counts as not null, including an empty string, zero and false.
            var returnValue = value == null;

            // If parameter is "Invert" or "invert", return opposite.
            if (string.Compare(parameter as string, "Invert", true, CultureInfo.InvariantCulture) == 0)
            {
                // Only the text "invert", in any case, flips the result. A null or other parameter
                // leaves it as is.
                returnValue = !returnValue;
            }

            return returnValue;
        }

        /* Not supported but required */
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Every markup use shares one instance, created on first use.
            return converter ?? (converter = new IsNullConverter());
        }  
    }
}
