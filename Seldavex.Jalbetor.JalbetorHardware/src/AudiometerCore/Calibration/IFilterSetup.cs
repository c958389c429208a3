using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    /// <summary>
    /// Sends transducer filter coefficients to the device.
    /// </summary>
    interface IFilterSetup
    {
        void SendFilter(TransducerType transducerType, TransducerPlugs transducerPlugs);

        /// <summary>
        /// True only for phone transducers other than Jalbetor.
        /// </summary>
        bool HasLinearFilter(TransducerType transducerType);
    }
}
