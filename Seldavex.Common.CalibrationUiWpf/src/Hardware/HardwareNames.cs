/*
 * Process-wide names for hardware outputs, kept in static settable properties that stay null until
 * something assigns them.
 */
#pragma warning disable 1591

namespace Seldavex.Common.CalibrationUiWpf.Hardware
{
    // ReSharper disable once InconsistentNaming
    public static class HardwareNames
    {
        public static string[] OutputMps { get; set; }
        public static string MonitorMp { get; set; }
        public static string TalkBackMp { get; set; }
        public static string OutputVoltage { get; set; }
    }
}
