/*
 * A lookless control that only declares an image source and a popup width and height as dependency
 * properties. The static constructor registers them and then points the default style key at this
 * type, so the control's look and behaviour come from a style keyed by ImagePopup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELDAVEX.Common.UI.Controls
{
    public class ImagePopup : Control
    {
        /// <summary>
        /// Assigned in the static constructor rather than inline. PopupWidth and PopupHeight
        /// default to 100, and Source defaults to null.
        /// </summary>
        public static readonly DependencyProperty PopupWidthProperty;
        public static readonly DependencyProperty PopupHeightProperty;
        public static readonly DependencyProperty SourceProperty;

        public double PopupWidth
        {
            get { return (double)this.GetValue(PopupWidthProperty); }
            set { this.SetValue(PopupWidthProperty, value); }
        }

        public double PopupHeight
        {
            get { return (double)this.GetValue(PopupHeightProperty); }
            set { this.SetValue(PopupHeightProperty, value); }
        }

        public ImageSource Source
        {
            get { return (ImageSource)this.GetValue(SourceProperty); }
            set { this.SetValue(SourceProperty, value); }
        }

        /// <summary>
        /// The properties are registered before the style key override; static readonly fields are
        /// first read only after this constructor has run.
        /// </summary>
        static ImagePopup()
        {
            // Eigenschaften registrieren
            PopupWidthProperty = DependencyProperty.Register(
                "PopupWidth",
                typeof(double),
                typeof(ImagePopup),
                new PropertyMetadata(100.0));

            PopupHeightProperty = DependencyProperty.Register(
                "PopupHeight",
                typeof(double),
                typeof(ImagePopup),
                new PropertyMetadata(100.0));

            SourceProperty = DependencyProperty.Register(
                "Source",
                typeof(ImageSource),
                typeof(ImagePopup),
                new PropertyMetadata(null));

            // Standardstil für unser Steuerelement aufheben
            Control.DefaultStyleKeyProperty.OverrideMetadata(typeof(ImagePopup), new FrameworkPropertyMetadata(typeof(ImagePopup)));
        }

       
    }
}
