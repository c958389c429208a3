namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// Event codes that the device sends unprompted.
    /// </summary>
    enum Event
    {
        Keyboard = 0x2501,

        /// <summary>
        /// Event for updating analog analog indicators Sets: MicrophoneCurrent, TalkbackCurrent
        /// </summary>
        UpdateAnalog = 0x2502,

        PresentationChanged = 0x2503,
        
        PatientResponse = 0x2505,

        /// <summary>
        /// Format SD/MMC card has finished.
        /// </summary>
        FormatComplete = 0x2506,

        DataStored = 0x2508,

        OctaveBandMeasured = 0x2509,

        ClientListUpdated = 0x250A,

        DailyBiological = 0x250D,

        PlugInsertedRemoved = 0x2510,

        Seed = 0x2511,

        /// <summary>
        /// Event VU meter level. Parameters: Level (0..100)
        /// </summary>
        VuMeter = 0x2513,

        /// <summary>
        /// Event for updating the button leds. Sets: Leds
        /// </summary>
        LedStatus = 0x2514,

        /// <summary>
        /// Event indicating OSHAAutomatic test state has changed.
        /// </summary>
        OshaTestState = 0x2550
    }
}
