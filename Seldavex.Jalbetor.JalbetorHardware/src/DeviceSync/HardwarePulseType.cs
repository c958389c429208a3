/*
 * Pulse type bits: AND a value with Mask (0xc00) to get Continuous, Single or Multi; for example,
 * 0x805 gives Multi.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    internal enum HardwarePulseType
    {
        Mask = 0xc00,
        Continuous = 0x000,
        Single = 0x400,
        Multi = 0x800
    }
}
