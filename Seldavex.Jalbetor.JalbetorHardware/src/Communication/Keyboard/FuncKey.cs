/*
 * Function key event codes: the high hex digit groups a control (keys, rotary 1, rotary 2, tone,
 * patient), and the low digits pick the direction or variant; for example, 0x3002 is
 * Rotary2UpDelayed.
 */
using System.Diagnostics.CodeAnalysis;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal enum FuncKey : ushort
    {
        KeyDown = 0x1000,
        KeyUp = 0x1001,
        ExternalKeyboard = 0x1002,
        Rotary1Up = 0x2000,
        Rotary1Down = 0x2001,
        Rotary2Up = 0x3000,
        Rotary2Down = 0x3001,
        Rotary2UpDelayed = 0x3002,
        Rotary2DownDelayed = 0x3003,
        ToneDown = 0x4000,
        ToneUp = 0x4001,
        PatientDown = 0x5000,
        PatientUp = 0x5001
    }
}
