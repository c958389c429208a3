/*
 * Lays out a record's Weber test, which is bone conduction only. It has data when its points do.
 */
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct WeberData
    {
        public readonly WeberThreshold BoneData;

        public bool HasData => BoneData.Data.HasData;
    }
}
