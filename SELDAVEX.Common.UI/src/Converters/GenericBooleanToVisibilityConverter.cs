/*
 * Maps true to Visible, and false, null or any non-bool value to Collapsed.
 */
using System.Windows;

namespace SELDAVEX.Common.UI.Converters
{
    public class GenericBooleanToVisibilityConverter : BooleanConverter<Visibility>
    {
        public GenericBooleanToVisibilityConverter()
            : base(Visibility.Visible, Visibility.Collapsed, Visibility.Collapsed)
        {
        }
    }
}
