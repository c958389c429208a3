// Stand-in for the maker's ZALNERO.Common.CommonTools.ProgressTools (library not in this repository): progress
// counted in a job's own units (bytes, files), scaled and summed into one normalised progress.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.ProgressTools
{
    /// <summary>A part of a job: Total units, of which Increment reports the ones done.</summary>
    public interface IScaledProgress
    {
        double Total { get; }
        void Increment(double units);

        /// <summary>The same progress weighted by factor (its Total and increments times factor).</summary>
        IScaledProgress Scale(double factor);

        event Action<double> Incremented;
    }

    public class SingleProgress : IScaledProgress
    {
        public SingleProgress(double total)
        {
            Total = total;
        }

        public double Total { get; protected set; }

        public virtual void Increment(double units) => Incremented(units);

        public IScaledProgress Scale(double factor)
        {
            var scaled = new SingleProgress(Total * factor);
            Incremented += units => scaled.Increment(units * factor);
            return scaled;
        }

        public event Action<double> Incremented = units => { };
    }

    /// <summary>A progress of count steps that together make total units; Increment(1) is one step.</summary>
    public static class CountScaledProgress
    {
        public static IScaledProgress Create(double total, int count)
        {
            var steps = new SingleProgress(count);
            return count == 0 ? steps : steps.Scale(total / count);
        }
    }

    public class DummyProgress : SingleProgress
    {
        public DummyProgress() : base(0)
        {
        }

        public override void Increment(double units)
        {
        }
    }

    /// <summary>The sum of several progresses; NormalizedProgressChanged gives the part done (0..1).</summary>
    public class MultiProgress : SingleProgress
    {
        private double done;

        public MultiProgress(params IScaledProgress[] parts) : this((IEnumerable<IScaledProgress>)parts)
        {
        }

        public MultiProgress(IEnumerable<IScaledProgress> parts) : base(0)
        {
            foreach (var part in parts)
            {
                Total += part.Total;
                part.Incremented += Increment;
            }
        }

        public event Action<double> NormalizedProgressChanged = value => { };

        public override void Increment(double units)
        {
            done += units;
            base.Increment(units);
            NormalizedProgressChanged(Total > 0 ? Math.Min(done / Total, 1) : 1);
        }
    }
}
