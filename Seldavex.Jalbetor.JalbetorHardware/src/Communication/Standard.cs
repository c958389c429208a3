/*
 * Byte codes 0–4. Undefined sits apart at 0xFF.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    enum Standard : byte
    {
        Undefined = 0xFF,

        IEC = 0,

        ANSI = 1,

        Sweden = 2,

        Norway = 3,

        Japan = 4
    }
}
