// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: holds the measurement a page runs (as 003's
// CalibrationController does for the WPF pages).
using ZALNERO.Common.GeneralHardware;

namespace ZALNERO.Common.UI.CalibrationUi.Measurements
{
    public sealed class MeasurementController
    {
        IMeasurement measurement;

        /// <summary>Creates the page's measurement on the hardware (null when the hardware does not offer it).</summary>
        public T Activate<T>(IGeneralHardware hardware) where T : class, IMeasurement
        {
            T created = hardware.CreateMeasurement<T>();
            measurement = created;
            return created;
        }

        /// <summary>Stops the measurement once; safe to call again or without one.</summary>
        public void Deactivate()
        {
            if (measurement == null)
            {
                return;
            }
            measurement.Stop();
            measurement = null;
        }
    }
}
