using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>
    /// Holds the IsRequired attached property. True on a Control draws a RequiredIndicatorAdorner
    /// beside it, and false removes it.
    /// </summary>
    public class Indicator : DependencyObject
    {
        /// <summary>   Identifies the is required property. </summary>
        /// <remarks>   The attached property specifies whether an element is required and gets automatically extended by an asterix symbol. </remarks>
        public static readonly DependencyProperty IsRequiredProperty =
            DependencyProperty.RegisterAttached("IsRequired", typeof(bool), typeof(Indicator), new PropertyMetadata(false, IsRequiredChanged));

        /// <summary>   Checks whether the setting of the control value has a new value. </summary>
        /// <param name="dependencyObject">             The dependency object. </param>
        /// <param name="dependencyPropertyChangedEventArgs">
        ///                                             The dependency property changed event information. </param>
        private static void IsRequiredChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var control = dependencyObject as Control;
            // Only Controls are handled. On other elements the value is stored but nothing is
            // drawn.
            if (control == null)
            {
                return;
            }

            // An unloaded control may not yet sit under an adorner layer, so the change is applied
            // on Loaded. The value applied then is the property's value at that time.
            if (!control.IsLoaded)
            {
                control.Loaded += (sender, args) => SetState(control, GetIsRequired(control));
            }
            else
            {
                SetState(control, (bool)dependencyPropertyChangedEventArgs.NewValue);
            }
        }

        /// <summary>   Sets the required field indicator state. </summary>
        /// <param name="control">      . </param>
        /// <param name="isRequired">   true to is required. </param>
        private static void SetState(Control control, bool isRequired)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(control);
            // With no adorner layer above the control, nothing is shown and the request is
            // dropped.
            if (adornerLayer == null)
            {
                return;
            }

            var adorners = adornerLayer.GetAdorners(control);
            if (isRequired)
            {
                // Existing indicators are removed first, so repeated true values still leave
                // exactly one.
                if (adorners != null)
                {
                    foreach (var adorner in adorners.OfType<RequiredIndicatorAdorner>())
                    {
                        adornerLayer.Remove(adorner);
                    }
                }

                adornerLayer.Add(new RequiredIndicatorAdorner(control));
            }
            else
            {
                // Nothing to remove when the control has no adorners.
                if (adorners == null)
                {
                    return;
                }

                foreach (var adorner in adorners.OfType<RequiredIndicatorAdorner>())
                {
                    adornerLayer.Remove(adorner);
                }
            }
        }

        /// <summary>
        /// Typed for any UIElement, but only a Control gets an indicator.
        /// </summary>
        public static void SetIsRequired(UIElement element, bool value)
        {
            element.SetValue(IsRequiredProperty, value);
        }

        public static bool GetIsRequired(UIElement element)
        {
            return (bool)element.GetValue(IsRequiredProperty);
        }
    }
}
