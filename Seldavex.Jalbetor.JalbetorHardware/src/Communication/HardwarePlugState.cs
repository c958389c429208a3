/*
 * Byte plug-state codes. Values 0–10 are explicit, and the members after Checking continue
 * implicitly from Correct = 11.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    enum HardwarePlugState : byte
    {
        NoError = 0,

        NotConnected = 1,

        UnknownId = 2,

        LeftConnected = 3,

        RightConnected = 4,

        PatientResponseConnected = 5,

        EnviromentMicrophoneConnected = 6,

        OscarConnected = 7,

        WithoutIdConnected = 8,

        NoCalibration = 9,

        Checking = 10,

        // The states of another product's cables (11 on), which PlugStateConverter maps.
        Correct,
        ExtSpeakerCorrect,
        NotCorrect,
        ExtSpeakerNotCorrect,
        UnknownType,
        AudiometryDialogNotConnected,
        TdhNotPlugged,
        TdhTwistedPinsOrWire,
        ShortPin5,
        HighLeak,
        /// <summary>
        /// Implicitly 21. Inserting a member above it shifts this value and the ones between.
        /// </summary>
        NotAvailable
    }
}
