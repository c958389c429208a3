using System.Reflection;

namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade.FirmwareUpdate.Jalbetor
{
    /// <summary>
    /// Code types
    /// </summary>
    [Obfuscation]
    enum CodeType : ushort
    {
        /// <summary>
        /// MCU Main Bank A
        /// </summary>
        McuFlashBankA = 0x10,

        /// <summary>
        /// MCU Main Bank B
        /// </summary>
        McuFlashBankB,

        /// <summary>
        /// MCU SPIFI flash
        /// </summary>
        McuSpifiFlash
    }
}
