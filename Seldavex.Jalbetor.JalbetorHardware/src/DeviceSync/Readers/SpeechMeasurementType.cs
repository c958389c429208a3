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

    internal static class SpeechMeasurementTypeExtensions
    {
        /// <summary>
        /// The three word recognition curves are one measurement type, WR; the others are their
        /// own.
        /// </summary>
        public static string GetMeasurementType(this SpeechMeasurementType type)
        {
            return type <= SpeechMeasurementType.WR3 ? "WR" : type.ToString();
        }

        /// <summary>
        /// Which of the word recognition curves (WR1 to WR3); the other types have none.
        /// </summary>
        public static string GetSubMeasurementType(this SpeechMeasurementType type)
        {
            return type <= SpeechMeasurementType.WR3 ? type.ToString() : "Undefined";
        }
    }
}
