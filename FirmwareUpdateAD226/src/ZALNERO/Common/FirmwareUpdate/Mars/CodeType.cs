namespace ZALNERO.Common.FirmwareUpdate.Mars
{
    /// <summary>
    /// The code region a write-memory sequence goes to: McuCode is the low region (from address 0), McuCode2 the
    /// high region (from 0x80000000).
    /// </summary>
    enum CodeType : ushort
    {
        McuCode = 1,
        McuCode2 = 2,
    }
}
