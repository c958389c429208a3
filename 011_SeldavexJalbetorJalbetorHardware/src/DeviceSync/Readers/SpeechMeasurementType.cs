namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.Readers
{
    /// <summary>
    /// Indexes into SpeechDataSingle.Points.
    /// </summary>
    internal enum SpeechMeasurementType
    {
        WR1 = 0,
        WR2 = 1,
        WR3 = 2,
        MCL = 3,
        UCL = 4,
        SRT = 5
    }
}
