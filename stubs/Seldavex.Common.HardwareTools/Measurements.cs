// Stand-in for more of the maker's Seldavex.Common.HardwareTools (library not in this repository): measurement
// helpers used by the calibration screens.
using System;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Common.HardwareTools.Auxillary
{
    /// <summary>Support answers for hardware that has no ISupportRequest: every property can be set.</summary>
    public class EverythingSupported : ISupportRequest
    {
        public bool HasPropertySetter<T>(string propertyName) => true;
    }
}

namespace Seldavex.Common.HardwareTools.Extentions
{
    public static class MeasurementExtentions
    {
        /// <summary>Stops the measurement when it runs and its hardware is still connected.</summary>
        public static void SafeStop(this IMeasurement measurement, IGeneralHardware hardware)
        {
            if (measurement != null && measurement.Running && hardware != null && hardware.Connected)
                measurement.Stop();
        }

        /// <summary>Calls onChange with each new value the source tells of.</summary>
        public static IDisposable SubscribeToChange<T>(this IObservable<T> source, Action<T> onChange)
        {
            return source.Subscribe(new Observer<T>(onChange));
        }

        private class Observer<T> : IObserver<T>
        {
            private readonly Action<T> onNext;

            public Observer(Action<T> onNext)
            {
                this.onNext = onNext;
            }

            public void OnNext(T value) => onNext(value);

            public void OnError(Exception error)
            {
            }

            public void OnCompleted()
            {
            }
        }
    }
}
