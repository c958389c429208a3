/*
 * Pairs a value with its array position and the session frequency at that position, so readers can
 * tag array entries with frequencies; index must be a valid position in SessionData.Frequencies.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers.AD528
{
    internal class DataPoint<T>
    {
        public DataPoint(int index, T data)
        {
            Frequency = SessionData.Frequencies[index];
            Index = index;
            Data = data;
        }

        public int Frequency { get; }
        public int Index { get; }
        public T Data { get; }
    }
}
