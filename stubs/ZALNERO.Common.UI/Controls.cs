// Stand-ins for plain controls of the maker's WinForms library ZALNERO.Common.UI: each is the standard WinForms control
// with the extra settings the designer code of the parts sets.
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.Common.UI
{
    public class Panel : System.Windows.Forms.Panel
    {
    }

    public class TableLayoutPanel : System.Windows.Forms.TableLayoutPanel
    {
    }

    public class RadioButton : System.Windows.Forms.RadioButton
    {
    }

    public class CheckBox : System.Windows.Forms.CheckBox
    {
    }

    public class DateTimePicker : System.Windows.Forms.DateTimePicker
    {
    }

    /// <summary>Base of the maker's user controls.</summary>
    public class UserControlBase : UserControl
    {
    }

    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
        public enum PaintTypes
        {
            Auto
        }
    }

    /// <summary>A panel that scrolls its contents when they do not fit.</summary>
    public class ScrollPanel : System.Windows.Forms.Panel
    {
        public ScrollPanel()
        {
            AutoScroll = true;
        }

        public HScrollBar.PaintTypes ScrollPaintType { get; set; }
    }

    [System.Flags]
    public enum Corners
    {
        BottomLeft = 4,
        BottomRight = 8
    }

    /// <summary>A group of menu entries under a caption (the form's left-hand menu).</summary>
    public class MenuGroupBox : System.Windows.Forms.Panel
    {
        public enum FormatFlag
        {
            NoWrap
        }

        public enum CaptionStyleEnum
        {
            None
        }

        public bool CanToggle { get; set; }
        public StringAlignment CaptionAlignment { get; set; }
        public FormatFlag CaptionFormatFlag { get; set; }
        public CaptionStyleEnum CaptionStyle { get; set; }
        public HorizontalAlignment CaptionTextAlign { get; set; }
        public bool HideControlsInCaption { get; set; }
        public Corners RoundedCorners { get; set; }
    }
}
