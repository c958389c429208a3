// Stand-in for ZALNERO.Common.IaGraph.Curves of the maker's chart library (not in this repository): the data of the
// curves a SingleChart draws.
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace ZALNERO.Common.IaGraph.Curves
{
    /// <summary>Points XData[i], YData[i] in the chart's axis units; NaN points are left out.</summary>
    public class Curve
    {
        public Color Color { get; set; } = Colors.Black;
        public IList<double> XData { get; set; } = new List<double>();
        public IList<double> YData { get; set; } = new List<double>();

        /// <summary>Raised by TriggerUpdate: the chart draws the curve again.</summary>
        public event Action Updated = () => { };

        public void TriggerUpdate() => Updated();
    }

    /// <summary>A line through the points.</summary>
    public class LineCurve : Curve
    {
        public void AddPoint(double x, double y)
        {
            XData.Add(x);
            YData.Add(y);
        }
    }

    /// <summary>The band between the upper line (XData, YData) and the lower line (XData2, YData2).</summary>
    public class FilledCurve : Curve
    {
        public IList<double> XData2 { get; set; } = new List<double>();
        public IList<double> YData2 { get; set; } = new List<double>();
    }
}
