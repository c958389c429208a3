/*
 * A two-state switch: a mouse press toggles IsOn, and each change of IsOn animates the template's
 * thumb rectangle horizontally for 200 ms. OnApplyTemplate must run first, because it finds the
 * thumb part; until then the callback returns without animating. The OnIsOnChanged event is raised
 * only from a mouse press, after IsOn has already changed. Setting IsOn from code or a binding
 * moves the thumb but raises no event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace SELDAVEX.Common.UI.Controls
{
    [TemplatePart(Name = "PART_thumb", Type = typeof(Rectangle))]
    public class OnOffButton : Control
    {
        public static readonly DependencyProperty IsOnProperty;

        private Rectangle partThumb;

        protected Rectangle Thumb
        {
            get { return partThumb; }
            set { partThumb = value; }
        }

        public bool IsOn
        {
            get { return (bool)GetValue(IsOnProperty); }
            set { SetValue(IsOnProperty, value); }
        }

        public event Action<bool> OnIsOnChanged;

        static OnOffButton()
        {
            IsOnProperty = DependencyProperty.Register(
                "IsOn",
                typeof(bool),
                typeof(OnOffButton),
                new PropertyMetadata(false, IsOnCallBack));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(OnOffButton), new FrameworkPropertyMetadata(typeof(OnOffButton)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // If the template has no rectangle named PART_thumb, Thumb stays null and
            // SetStoryBoard does nothing.
            partThumb = Template.FindName("PART_thumb", this) as Rectangle;

            // setting default state
            IsOnCallBack(this, new DependencyPropertyChangedEventArgs(IsOnProperty, false, false));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            // Setting IsOn runs IsOnCallBack, which starts the animation, before the event below
            // is raised with the new value.
            IsOn = !IsOn;

            if (OnIsOnChanged != null)
            {
                OnIsOnChanged(IsOn);
            }
        }

        private void SetStoryBoard(bool isOn)
        {
            if (Thumb == null)
            {
                return;
            }

            // A fresh transform is set each time, so each animation starts from its own From value
            // and not from the previous offset.
            Thumb.RenderTransform = new TranslateTransform();

            // Before layout, ActualWidth is 0, so the declared Width is used instead.
            var width = ((int)ActualWidth == 0) ? Width : ActualWidth;

            // With a width of 60, turning on slides the thumb from X = 30 to 0, and turning off
            // slides it from 0 to 30.
            var anim = isOn
                ? new DoubleAnimation(width / 2, 0, new Duration(TimeSpan.FromMilliseconds(200)))
                : new DoubleAnimation(0, width / 2, new Duration(TimeSpan.FromMilliseconds(200)));

            var storyBoard = new Storyboard();

            storyBoard.Children.Add(anim);
            Storyboard.SetTarget(anim, Thumb);
            Storyboard.SetTargetProperty(anim, new PropertyPath("(Rectangle.RenderTransform).(TranslateTransform.X)"));
            storyBoard.Begin();
        }

        private static void IsOnCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (OnOffButton)d;
            button.SetStoryBoard(button.IsOn);
        }
    }
}
