/*
 * Holds the MCU firmware image in one static byte array shared by every loader.
 */
namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade
{
    public static class FirmwareReader
    {
        public static byte[] McuFirmware { get; set; }
    }
}
