/*
 * Shared protocol constants. LevelScale turns dB into tenths, so 60 dB becomes 600. VuMeasureBoth
 * (3) is VuMeter (1) | OctaveBand (2).
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    static class Constants
    {
        public const short AllClients = (short)1;

        public const byte CreateExaminerIfMissing = 0x01;

        internal const double LevelScale = 10.0;

        public const byte VuMeasureNone = 0;

        public const byte VuMeasureVuMeter = 1;

        public const byte VuMeasureOctaveBand = 2;

        public const byte VuMeasureBoth = 3;
    }
}
