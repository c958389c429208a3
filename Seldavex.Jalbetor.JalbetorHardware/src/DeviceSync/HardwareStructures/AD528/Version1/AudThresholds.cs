/*
 * Lays out a tone test's settings followed by the right and then the left threshold, in that
 * marshalled order.
 */
using System.Runtime.InteropServices;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// A tone test's curves of both ears, with the transducer and signals they were measured with.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct AudThresholds
    {
        public readonly HardwareTransducerType Transducer;
        public readonly SignalType SignalType;
        public readonly SignalType SignalTypeMasking;
        public readonly PresentationType PresentationType;
        public readonly Threshold Right;
        public readonly Threshold Left;

        /// <summary>
        /// Any value other than exactly Left gives the right curve. A combined value such as Left |
        /// Right also gives Right.
        /// </summary>
        public Threshold GetThresholdData(Side side)
        {
            return side == Side.Left ? Left : Right;
        }

        public bool HasData(Side side)
        {
            return GetThresholdData(side).HasData;
        }
    }
}
