/*
 * Keyboard bit mask in which each key owns one bit, so several keys combine with OR; Shift with
 * Right gives 0x01080000. Bits 0 to 24 are keys, and ToneSwitch alone takes the top bit, 63, which
 * needs the ulong backing.
 */
using System;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard
{
    [Flags]
    internal enum KeyNumber : ulong
    {
        /// <summary>
        /// NoKey is zero, so HasFlag(NoKey) is true for every value; test for it with equality.
        /// </summary>
        NoKey = 0x0000,
        KeyFSetup = 0x0001,
        KeyF1 = 0x00002,
        KeyF2 = 0x00004,
        KeyF3 = 0x00008,
        KeyF4 = 0x00010,
        KeyF5 = 0x00020,
        KeyF6 = 0x00040,
        FreqDown = 0x0080,
        FreqUp = 0x0100,
        FTest = 0x0200,
        FDelete = 0x0400,
        FSession = 0x0800,
        FPrint = 0x1000,
        TalkForward = 0x2000,
        ToneWarble = 0x4000,
        ExtRange = 0x08000,
        Masking = 0x10000,
        Synch = 0x20000,
        Store = 0x40000,
        Right = 0x80000,
        Left = 0x100000,
        Bone = 0x200000,
        ManRev = 0x400000,
        SingleMulti = 0x800000,
        Shift = 0x01000000,
        ToneSwitch = 0x8000000000000000
    }
}
