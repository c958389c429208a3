// Stand-in for ZALNERO.Common.UI.GroupBox (the maker's WinForms control library): a plain GroupBox.
using System.Windows.Forms;

namespace ZALNERO.Common.UI
{
    public enum Wrap
    {
        Wrap
    }

    public class GroupBox : System.Windows.Forms.GroupBox
    {
        public Wrap CaptionFormat { get; set; }
        public HorizontalAlignment CaptionTextAlign { get; set; }
        public bool MakeRoomForImage { get; set; }
    }
}
