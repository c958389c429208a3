// Stand-in for ZALNERO.Common.UI.Label (the maker's WinForms control library): a plain Label.
using System.Drawing;

namespace ZALNERO.Common.UI
{
    public class Label : System.Windows.Forms.Label
    {
        public Color BorderColor { get; set; }
        public float BorderWidth { get; set; }
        public ContentAlignment RequiredIndicatorAlign { get; set; }
        public string SubText { get; set; }
        public Color SubTextColor { get; set; }
    }
}
