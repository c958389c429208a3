using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace SELDAVEX.Common.UI.Converters
{
    /// <summary>   A height animation converter. </summary>
    public class HeightAnimationConverter : MarkupExtension, IMultiValueConverter
    {
        private static HeightAnimationConverter converter;

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new HeightAnimationConverter());
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="values">       Values of the source. </param>
        /// <param name="targetType">   Type of the target. </param>
        /// <param name="parameter">    The value to check against. </param>
        /// <param name="culture">      The culture information in case the conversion is culture specific. </param>
        /// <returns>   The result of the conversion. </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Exactly two bound values are required. Any other count yields zero.
            if (values.Count() != 2)
            {
                return 0d;
            }
            
            // Both values must already be doubles. An unset or mistyped source gives zero instead
            // of throwing.
            if (!(values[0] is double) || !(values[1] is double))
            {
                return 0d;
            }

            var height = (double)values[0];
            var currentValue = (double)values[1];

            // Scales the height plus 100 by the second value. For example, height 200 at 0.5 gives
            // (200 + 100) * 0.5 = 150, and a factor of 0 gives 0.
            return (height + 100) * currentValue;
        }

        /// <summary>
        /// Converts the binding back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.Exception">Not implemented</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new Exception("Not implemented");
        }
    }
}
