/*
 * Turns device transducer, side and signal enum values into the short text codes used elsewhere,
 * with fixed strings for undefined or skipped values. Each method is a static mapping with no
 * shared state.
 */
using System;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    class DataConverter
    {
        /// <summary>
        /// Undefined maps to an empty string instead of throwing, while any value without a case,
        /// such as a newly added enum member, throws ArgumentOutOfRangeException, so every new
        /// transducer type needs its own case here.
        /// </summary>
        public static string GetConductionType(HardwareTransducerType transducerType)
        {
            switch (transducerType)
            {
                case HardwareTransducerType.DD45: return "AC";
                case HardwareTransducerType.DD450: return "AC";
                case HardwareTransducerType.TDH39: return "AC";
                case HardwareTransducerType.DD65: return "AC";
                case HardwareTransducerType.DD65v2: return "AC";
                case HardwareTransducerType.B71: return "BC";
                case HardwareTransducerType.EAR3A: return "IP";
                case HardwareTransducerType.IP30: return "IP";
                case HardwareTransducerType.CIR22: return "IP";
                case HardwareTransducerType.FreeFieldLine: return "FF";
                case HardwareTransducerType.Undefined: return "";
                default: throw new ArgumentOutOfRangeException(nameof(transducerType), transducerType, null);
            }
        }
        public static string WriteSide(Side side, bool skip = false)
        {
            // Skipping, or an Undefined side, both give "Undefined"; any other side is written by
            // its enum name.
            if (!skip && side != Side.Undefined) return side.ToString();
            return "Undefined";
        }

        public static string WriteSignal(SignalType signalType, bool skip = false)
        {
            // Skip wins over the signal type; CD2 and Wavefile2 are written as CD and Wavefile,
            // and every other type by its enum name, e.g. WriteSignal(SignalType.CD2) gives "CD".
            return skip ? "Undefined" : (signalType == SignalType.CD2)? "CD" : (signalType == SignalType.Wavefile2)? "Wavefile" : signalType.ToString();
        }
    }

}
