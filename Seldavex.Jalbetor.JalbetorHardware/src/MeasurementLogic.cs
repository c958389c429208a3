using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;

namespace Seldavex.Jalbetor.JalbetorHardware
{
    /// <summary>
    /// Only one measurement can be active.
    /// </summary>
    internal class MeasurementLogic : IMeasurementLogic
    {
        public MeasurementLogic(CommunicationHelper communicationHelper)
        {
            // A new connection starts with no active measurement, whatever was left from before.
            communicationHelper.ConnectionEstablished += () =>
            {
                ActiveMeasurement = null;
            };
            communicationHelper.Disconnecting += () =>
            {
                // Runs before the link closes so the measurement can still stop the device.
                ActiveMeasurement?.Stop();
            };
            communicationHelper.Disconnected += () =>
            {
                ActiveMeasurement = null;
            };
        }

        public IMeasurement ActiveMeasurement { get; set; }

        /// <summary>
        /// If there is no other active measurement, then this measurement will start.
        /// </summary>
        /// <param name="measurement"></param>
        /// <returns>True if the measurement will start.</returns>
        public bool RequestStart(IMeasurement measurement)
        {
            // Asking again for the already active measurement succeeds, so repeated requests are
            // harmless.
            if (ActiveMeasurement == measurement)
            {
                return true;
            }

            // A measurement that is active but no longer running is replaced without being
            // stopped.
            if (ActiveMeasurement != null &&
                ActiveMeasurement.Running)
            {
                return false;
            }

            ActiveMeasurement = measurement;
            return true;
        }

        /// <summary>
        /// Let the monitor activity start.
        /// </summary>
        /// <param name="monitorActivity"></param>
        /// <returns></returns>
        public bool RequestStart(IMonitorActivity monitorActivity)
        {
            // Monitor activity is never blocked by an active measurement.
            return true;
        }

        /// <summary>
        /// If this measurement is the active one, then there is no longer an active measurement.
        /// </summary>
        /// <param name="measurement"></param>
        public void StopMeasurement(IMeasurement measurement)
        {
            // Only the active measurement can clear itself; stopping any other one leaves the
            // state unchanged.
            if (ActiveMeasurement == measurement)
            {
                ActiveMeasurement = null;
            }
        }
    }
}
