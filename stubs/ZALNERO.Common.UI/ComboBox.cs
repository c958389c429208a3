// Stand-in for ZALNERO.Common.UI.ComboBox (the maker's WinForms control library): a plain ComboBox.
namespace ZALNERO.Common.UI
{
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>Owner-drawn lists (DrawMode set in the designer) draw each item's text.</summary>
        protected override void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e)
        {
            e.DrawBackground();
            if (e.Index >= 0)
            {
                System.Windows.Forms.TextRenderer.DrawText(e.Graphics, GetItemText(Items[e.Index]), e.Font, e.Bounds, e.ForeColor,
                    System.Windows.Forms.TextFormatFlags.VerticalCenter);
            }
            e.DrawFocusRectangle();
            base.OnDrawItem(e);
        }
    }
}
