// Stand-in for the exceptions of the maker's ZALNERO.Common.GeneralHardware library (not in this repository) that
// the calibration screens catch.
using System;

namespace ZALNERO.Common.GeneralHardware
{
    /// <summary>A level cannot be set up: the values it rests on (e.g. a custom maximum) are not calibrated.</summary>
    public class NotCalibratedException : Exception
    {
        public NotCalibratedException(string message) : base(message)
        {
        }
    }

    /// <summary>The signal processor's program that a measurement needs is not running.</summary>
    public class DspNotBootedException : Exception
    {
        public DspNotBootedException(string message) : base(message)
        {
        }
    }
}
