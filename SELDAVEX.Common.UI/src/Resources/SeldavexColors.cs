using System.Windows.Media;

namespace SELDAVEX.Common.UI.Resources
{
    /// <summary>   Colours shared by the screens. </summary>
    public static class SeldavexColors
    {
        public static readonly Color LightBlue = Color.FromRgb(0xAD, 0xD8, 0xE6);
    }
}
