// Stand-in for the maker's ZALNERO.Common.CommonTools.CeTools.TimingTracer (library not in this repository):
// traces how long a block took when it is disposed.
using System;
using System.Diagnostics;

namespace ZALNERO.Common.CommonTools.CeTools
{
    public class TimingTracer : IDisposable
    {
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private readonly Func<double, string> message;

        /// <summary>Traces "text time ms".</summary>
        public TimingTracer(string text) : this(ms => $"{text} {ms} ms")
        {
        }

        /// <summary>Traces the text made from the time taken, in ms.</summary>
        public TimingTracer(Func<double, string> message)
        {
            this.message = message;
        }

        public void Dispose() => Trace.WriteLine(message(stopwatch.Elapsed.TotalMilliseconds));
    }
}
