// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: names of the device's outputs, set by the program for the pages.
namespace ZALNERO.Common.UI.CalibrationUi.Hardware
{
    public static class HardwareNames
    {
        /// <summary>The measuring point of each output channel, by channel index.</summary>
        public static string[] OutputMps { get; set; }
        public static string OutputVoltage { get; set; }
    }
}
