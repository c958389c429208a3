using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
    /// <summary>
    /// The ABLB (loudness balance) tests of the phones, inserts and free field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    internal readonly struct AblbData
    {
        public readonly AblbThreshold Phone;
        public readonly AblbThreshold Insert;
        public readonly AblbThreshold FreeField;

        public bool HasData => Phone.HasData || Insert.HasData || FreeField.HasData;
    }
}
