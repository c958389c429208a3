using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>   Base class for all button elements with customizable icon. </summary>
    public class IconButton : Button
    {
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(ButtonStyle), typeof(IconButton), new PropertyMetadata(ButtonStyle.DarkBackground));

        /// <summary>
        /// The default icon is loaded once, at registration. The component URI depends on the
        /// assembly being named BririDor; the default is null if the key is missing.
        /// </summary>
        public static readonly DependencyProperty IconGeometryProperty =
            DependencyProperty.Register("IconGeometry", typeof(Geometry), typeof(IconButton), new PropertyMetadata(
                new ResourceDictionary() { Source = new System.Uri("/BririDor;component/Icons/Geometry.xaml", System.UriKind.RelativeOrAbsolute) }["NoIconGeometry"] as Geometry));

        /// <summary>
        /// The default is written as 0.0 because a double property rejects a boxed int default at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty IconHeightProperty =
            DependencyProperty.Register("IconHeight", typeof(double), typeof(IconButton), new PropertyMetadata(0.0));

        /// <summary>
        /// IconSize and ButtonSize have separate defaults, so the icon and the button can be sized
        /// independently.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(IconSize), typeof(IconButton), new PropertyMetadata(IconSize.Medium));
        public static readonly DependencyProperty ButtonSizeProperty =
            DependencyProperty.Register("ButtonSize", typeof(ButtonSize), typeof(IconButton), new PropertyMetadata(ButtonSize.Medium));

        /// <summary>   Identifies the is checked property. </summary>
        /// <remarks>   Needed to enable the check state of the button, which is e.g. mandatory for checkboxes. </remarks>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), typeof(IconButton),
            new FrameworkPropertyMetadata(null) { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty KeepStateProperty =
            DependencyProperty.Register("KeepState", typeof(bool), typeof(IconButton), new PropertyMetadata(false));

        /// <summary>
        /// Initializes a new instance of the <see cref="IconButton" /> class.
        /// </summary>
        public IconButton()
        {
            // Every click toggles IsChecked, with null treated as unchecked: null becomes true and
            // true becomes false. Because IsChecked binds two-way by default, the new state
            // reaches the bound source.
            this.Click += (sender, args) => IsChecked = !IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Gets or sets the keep state.
        /// </summary>
        /// <value>The keep state.</value>
        public bool KeepState
        {
            get { return (bool)GetValue(KeepStateProperty); }
            set { SetValue(KeepStateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance of the IconButton is checked.
        /// </summary>
        /// <value>
        /// <c>True</c> if this instance is checked; otherwise, <c>false</c>.
        /// </value>
        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the button (medium, large, etc.)
        /// </summary>
        /// <value>The size.</value>
        public ButtonSize ButtonSize
        {
            get { return (ButtonSize)GetValue(ButtonSizeProperty); }
            set { SetValue(ButtonSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the size of the icon (medium, large, etc.)
        /// </summary>
        /// <value>The size.</value>
        public IconSize IconSize
        {
            get { return (IconSize)GetValue(IconSizeProperty); }
            set { SetValue(IconSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the button style.
        /// </summary>
        /// <value>The button style.</value>
        public ButtonStyle ButtonStyle
        {
            get { return (ButtonStyle)GetValue(ButtonStyleProperty); }
            set { SetValue(ButtonStyleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the icon geometry.
        /// </summary>
        /// <value>The icon geometry.</value>
        public Geometry IconGeometry
        {
            get { return (Geometry)GetValue(IconGeometryProperty); }
            set { SetValue(IconGeometryProperty, value); }
        }
    }
}
