/*
 * LED picture indexes numbered implicitly from Speech2 = 0 to Talkback = 15. Reordering the
 * members renumbers them.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// LED picture indexes
    /// </summary>
    public enum CenturionLed
    {
        Speech2 = 0,

        Tone,
        Warble,
        Speech1,

        Ff1,
        Ff2,

        ExtRange1,
        ExtRange2,

        RightPhone,
        RightInsert,
        LeftPhone,
        LeftInsert,

        RightBone,
        LeftBone,
        Monitor,
        Talkback
    }
}
