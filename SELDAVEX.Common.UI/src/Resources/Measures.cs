namespace SELDAVEX.Common.UI.Resources
{
    /// <summary>   Sizes shared by the controls and styles. </summary>
    public static class Measures
    {
        /// <summary>   The side margin of a blue container, in device-independent pixels. </summary>
        public const double BlueContainerDefaultMargin = 10;
    }
}
