// Stand-in for ZALNERO.Common.UI.Button (the maker's WinForms control library): a plain Button.
using System.Drawing;

namespace ZALNERO.Common.UI
{
    public class Button : System.Windows.Forms.Button
    {
        public Color ImageTransparentColor { get; set; }
    }
}
