// Stand-in for more of the maker's ZALNERO.Common.CommonTools.MathTools (library not in this repository): ranges,
// a straight-line fit and unit conversion.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.MathTools
{
    public static class MathHelper
    {
        /// <summary>Moves value into [min, max] (either order); false when it had to be moved.</summary>
        public static bool EnsureWithinRange(double min, double max, ref double value)
        {
            double low = Math.Min(min, max), high = Math.Max(min, max);
            if (value < low)
                value = low;
            else if (value > high)
                value = high;
            else
                return true;
            return false;
        }

        public static bool WithinRange(this double value, double min, double max) => value >= min && value <= max;
    }

    public static class Fit
    {
        /// <summary>The least squares line y = a + b x through the points, as (a, b).</summary>
        public static Tuple<double, double> LinearFit(IEnumerable<double> x, IEnumerable<double> y)
        {
            var xs = x.ToArray();
            var ys = y.ToArray();
            double meanX = xs.Average(), meanY = ys.Average();
            double sxy = xs.Zip(ys, (a, b) => (a - meanX) * (b - meanY)).Sum();
            double sxx = xs.Sum(a => (a - meanX) * (a - meanX));
            double slope = sxx == 0 ? 0 : sxy / sxx;
            return Tuple.Create(meanY - slope * meanX, slope);
        }
    }

    /// <summary>Converts between metric and imperial units: a negative direction converts from metric (m, °C) to
    /// imperial (ft, °F), a positive one back, 0 leaves the value.</summary>
    public class UnitConverter
    {
        private const double FeetPerMeter = 1 / 0.3048;

        public double ConvertLength(int direction, double value) =>
            direction < 0 ? value * FeetPerMeter : direction > 0 ? value / FeetPerMeter : value;

        public double ConvertTemperature(int direction, double value) =>
            direction < 0 ? value * 9 / 5 + 32 : direction > 0 ? (value - 32) * 5 / 9 : value;
    }
}
