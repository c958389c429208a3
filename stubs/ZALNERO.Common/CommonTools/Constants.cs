// Stand-in for the maker's ZALNERO.Common.CommonTools.Constants (library not in this repository).
namespace ZALNERO.Common.CommonTools
{
    public static class Constants
    {
        /// <summary>The audiometric test frequencies (Hz), lowest first.</summary>
        public static readonly int[] StandardFrequencies = { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };
    }
}
