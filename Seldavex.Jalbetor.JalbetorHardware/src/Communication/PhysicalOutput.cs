/*
 * Short output codes with 6 and 7 unused. CustomMaximum uses Off (0xFF) for no output and for
 * muting.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    enum PhysicalOutput : short
    {
        Left = 0,

        Right = 1,

        Bone = 2,

        InsertMasking = 3,

        FF1 = 4,

        FF2 = 5,

        LeftInsert = 8,

        RightInsert = 9,

        Off = 0xFF
    }
}
