using System.Windows;
using System.Windows.Controls;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>
    /// The asterisk that RequiredIndicatorAdorner draws beside a required field, in its Background
    /// brush (template in Themes/Generic.xaml).
    /// </summary>
    public class RequiredFieldIndicator : Control
    {
        static RequiredFieldIndicator()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RequiredFieldIndicator), new FrameworkPropertyMetadata(typeof(RequiredFieldIndicator)));
        }
    }
}
