// Stand-in for ZALNERO.Common.IaGraph of the maker's chart library (not in this repository): one chart drawing its
// curves between the limits of its X and Y axes.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZALNERO.Common.IaGraph.Curves;

namespace ZALNERO.Common.IaGraph
{
    /// <summary>The X axis: its range, and the labels placed on it at their Position (axis units).</summary>
    public class XAxis : Canvas
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.RegisterAttached("Position",
            typeof(double), typeof(XAxis), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsParentArrange));

        public static double GetPosition(UIElement element) => (double)element.GetValue(PositionProperty);

        public static void SetPosition(UIElement element, double value) => element.SetValue(PositionProperty, value);

        public double Min { get; set; }
        public double Max { get; set; } = 1;
    }

    /// <summary>The Y axis: its range and its labels, written as numbers parted by spaces.</summary>
    public class YAxis
    {
        public string AxesLabels { get; set; } = string.Empty;
        public double Min { get; set; }
        public double Max { get; set; } = 1;
    }

    public class SingleChart : FrameworkElement
    {
        public SingleChart()
        {
            Curves.CollectionChanged += OnCurvesChanged;
        }

        public ObservableCollection<Curve> Curves { get; } = new ObservableCollection<Curve>();
        public XAxis XAxis { get; } = new XAxis();
        public YAxis YAxis { get; } = new YAxis();

        /// <summary>The grid lines, placed on the X axis by XAxis.Position.</summary>
        public IList<UIElement> BackgroundGrid { get; } = new List<UIElement>();

        private void OnCurvesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (Curve curve in e.NewItems ?? new Curve[0])
                curve.Updated += Redraw;
            foreach (Curve curve in e.OldItems ?? new Curve[0])
                curve.Updated -= Redraw;
            Redraw();
        }

        private void Redraw() => Dispatcher.BeginInvoke(new Action(InvalidateVisual));

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.White, new Pen(Brushes.Gray, 1), new Rect(RenderSize));
            foreach (var curve in Curves.ToList())
            {
                var brush = new SolidColorBrush(curve.Color);
                var upper = ToPoints(curve.XData, curve.YData);
                if (curve is FilledCurve filled)
                    DrawFigure(drawingContext, upper.Concat(Enumerable.Reverse(ToPoints(filled.XData2, filled.YData2))).ToList(), brush, null, true);
                else
                    DrawFigure(drawingContext, upper, null, new Pen(brush, 1), false);
            }
        }

        private static void DrawFigure(DrawingContext drawingContext, IList<Point> points, Brush fill, Pen pen, bool closed)
        {
            if (points.Count < 2)
                return;
            var geometry = new StreamGeometry();
            using (var context = geometry.Open())
            {
                context.BeginFigure(points[0], fill != null, closed);
                context.PolyLineTo(points.Skip(1).ToList(), true, false);
            }
            drawingContext.DrawGeometry(fill, pen, geometry);
        }

        /// <summary>The points in pixels, without NaN ones; infinite X values end at the chart's edges.</summary>
        private List<Point> ToPoints(IList<double> xData, IList<double> yData)
        {
            double width = XAxis.Max - XAxis.Min, height = YAxis.Max - YAxis.Min;
            if (xData == null || yData == null || width == 0 || height == 0)
                return new List<Point>();
            return xData.Zip(yData, (x, y) => new { x, y })
                .Where(p => !double.IsNaN(p.x) && !double.IsNaN(p.y))
                .Select(p => new Point(Math.Max(-1, Math.Min(2, (p.x - XAxis.Min) / width)) * ActualWidth,
                    (1 - (p.y - YAxis.Min) / height) * ActualHeight))
                .ToList();
        }
    }
}
