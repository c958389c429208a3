/*
 * Selects a short array by signal type and filter type.
 */
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    interface ICalibrationStructure
    {
        short[] GetPointer(SignalType signalType, FilterType filterType);
    }
}
