using System.Linq;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers
{
    /// <summary>
    /// What the device's tone sessions share: their frequencies, and which ears hold data.
    /// </summary>
    internal static class SessionData
    {
        /// <summary>
        /// The frequency of each point of a curve, by index.
        /// </summary>
        public static readonly int[] Frequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public static Side GetSideData(params AudThresholds[] thresholds)
        {
            var side = Side.None;
            if (thresholds.Any(threshold => threshold.HasData(Side.Left)))
                side |= Side.Left;
            if (thresholds.Any(threshold => threshold.HasData(Side.Right)))
                side |= Side.Right;
            return side;
        }
    }
}
