/*
 * Key codes, mostly one bit per key, so several keys combine in one mask: Right | Shift is
 * 0x1000400. The rotary, tone and patient entries are not bit flags. Some of their values equal
 * flags, for example Rotary1Up and Ff are both 0x2000, and KeyDownFunction equals Bone.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    public enum CenturionKey
    {
        None = 0x0000,
        FSetup = 0x0001,
        F1 = 0x0002,
        F2 = 0x0004,
        F3 = 0x0008,
        F4 = 0x0010,
        F5 = 0x0020,
        F6 = 0x0040,
        FDel = 0x0080,
        TalkForward = 0x0100,
        MonitorTb = 0x0200,
        Right = 0x0400,
        Left = 0x0800,
        Bone = 0x1000,
        Ff = 0x2000,
        FSession = 0x4000,
        FPrint = 0x8000,
        Store = 0x10000,
        FreqDown = 0x20000,
        FreqUp = 0x40000,
        ExtRange = 0x80000,
        ToneWarble = 0x100000,
        Speech12 = 0x200000,
        FTest = 0x400000,
        Shift = 0x1000000,
        Rotary1 = -0x2000,
        Rotary1Up = 0x2000,
        Rotary1Down = 0x2001,
        Rotary2 = -0x3000,
        Rotary2Up = 0x3000,
        Rotary2Down = 0x3001,
        Tone = -0x4000,
        ToneUp = 0x4001,
        ToneDown = 0x4000,
        Patient = -0x5001,
        PatientUp = 0x5001,
        PatientDown = 0x5000,
        KeyDownFunction = 0x1000,
        KeyUpFunction = 0x1001
    }
}
