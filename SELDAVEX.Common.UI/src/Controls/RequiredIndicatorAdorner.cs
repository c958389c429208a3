/*
 * An adorner that draws one RequiredFieldIndicator with a red background beside the adorned
 * element; Indicator adds it to the adorner layer and removes it. The single child lives in a
 * VisualCollection, which the two visual-child overrides expose so that WPF renders it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace SELDAVEX.Common.UI.Controls
{
    public class RequiredIndicatorAdorner : Adorner
    {
        private readonly VisualCollection visualChildren;
        private readonly RequiredFieldIndicator indicator;

        public RequiredIndicatorAdorner(UIElement adornedElement) : base(adornedElement)
        {
            this.visualChildren = new VisualCollection(this);
            this.indicator = new RequiredFieldIndicator { Background = Brushes.Red };
            this.visualChildren.Add(this.indicator);
        }

        protected override int VisualChildrenCount
        {
            get { return this.visualChildren.Count; }
        }

        protected override Visual GetVisualChild(int index)
        {
            return this.visualChildren[index];
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            var adornedWidth = this.AdornedElement.DesiredSize.Width;
            var adornedHeight = this.AdornedElement.DesiredSize.Height;
            var indicatorWidth = this.indicator.DesiredSize.Width;
            var indicatorHeight = this.indicator.DesiredSize.Height;

            // X equals the adorned element's desired width, so the indicator sits just past its
            // right edge. Y is a quarter of the leftover height: a height of 30 with a 10-high
            // indicator gives y = 5, above centre.
            this.indicator.Arrange(new Rect(adornedWidth, (adornedHeight - indicatorHeight) / 4.0, indicatorWidth, indicatorHeight));

            return finalSize;
        }
    }
}
