using System.Windows.Input;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>Used to mimic the ctrl shift and alt modifier keys.</summary>
    public class ShortcutTuple : System.Tuple<ModifierKeys, Key>
    {
        /// <summary>Creates a new ShortcutTuple.</summary>
        public ShortcutTuple(ModifierKeys modifiers, Key key) : base(modifiers, key)
        {  

        }
    }
}
