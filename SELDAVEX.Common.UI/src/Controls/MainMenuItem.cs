using System.Windows.Controls;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>
    /// An entry of a main menu tree: Header, Tag, sub-items in Items, IsExpanded and IsSelected.
    /// </summary>
    public class MainMenuItem : TreeViewItem
    {
    }
}
