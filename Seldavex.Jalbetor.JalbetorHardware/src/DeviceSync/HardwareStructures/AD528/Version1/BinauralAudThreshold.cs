/*
 * One binaural threshold set: four single-byte fields (signal, masking signal, presentation,
 * transducer) at offsets 0 to 3, then the threshold data; only Data can be assigned after
 * construction.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct BinauralAudThreshold
    {
        public readonly SignalType SignalType;
        public readonly SignalType SignalTypeMasking;
        public readonly PresentationType PresentationType;
        public readonly byte Transducer;

        public Threshold Data;
    }
}
