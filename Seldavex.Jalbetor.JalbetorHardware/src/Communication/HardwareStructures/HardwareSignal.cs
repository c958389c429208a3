/*
 * Short signal codes with aliases: SinusiodalGenerator equals PureTone (1), and CD1 equals
 * SpeechCalib (7). 48 includes the 16 bit.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures
{
    enum HardwareSignal : short
    {
        Off = 0,
        PureTone = 1,
        SinusiodalGenerator = PureTone,
        WarbleTone = 2,
        NarrowBand = 3,
        WhiteNoise = 4,
        SpeechNoiseNonLinaer = 5,
        SpeechNoise = 6,
        SpeechCalib = 7,
        CD1 = 7,
        CD2 = 8,
        TalkForward = 9,
        LinearFilterBit = 16,
        EquFfBits = 48
    }
}
