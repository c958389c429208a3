#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using SELDAVEX.Common.UI.Resources;

#endregion

namespace SELDAVEX.Common.UI.Converters
{
    /// <summary>   An is expander enabled to margin converter. </summary>
    internal class IsExpanderEnabledToMarginConverter : MarkupExtension, IMultiValueConverter
    {
        private static IsExpanderEnabledToMarginConverter converter;

        /// <summary>
        /// Returns the shared converter instance.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <returns>The shared converter instance.</returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return converter ?? (converter = new IsExpanderEnabledToMarginConverter());
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="values">Values of the source.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The value to check against.</param>
        /// <param name="culture">The culture information in case the conversion is culture specific.</param>
        /// <returns>The result of the conversion.</returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly [IsExpanded, Dock]. A different count leaves the margin unchanged.
            if (values.Count() != 2)
            {
                return Binding.DoNothing;
            }

            var isExpanded = values[0] as bool?;
            var position = values[1] as Dock?;

            // Both values must be of those types. A null or mistyped value also leaves the margin
            // unchanged.
            if (!isExpanded.HasValue || !position.HasValue)
            {
                return Binding.DoNothing;
            }

            double blueContainerMargin = Measures.BlueContainerDefaultMargin;

            // When collapsed, or docked top or bottom, both horizontal sides get the margin and
            // there is none vertically. With a margin of 10 this gives (10, 0, 10, 0).
            if (isExpanded == false || position == Dock.Top || position == Dock.Bottom)
            {
                return new Thickness(blueContainerMargin, 0, blueContainerMargin, 0);
            }

            // Docked left drops the left margin and keeps the right one: (0, 0, 10, 0) for a
            // margin of 10. Docked right mirrors this.
            if (position == Dock.Left)
            {
                return new Thickness(0, 0, blueContainerMargin, 0);
            }

            if (position == Dock.Right)
            {
                return new Thickness(blueContainerMargin, 0, 0, 0);
            }

            // Only reached for a Dock value outside its four named members.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Not implemented.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>The result of the conversion.</returns>
        /// <exception cref="System.NotImplementedException">Thrown automatically</exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
