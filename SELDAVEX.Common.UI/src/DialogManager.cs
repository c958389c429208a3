using System.Windows;
using System.Windows.Controls;
using SELDAVEX.Common.UI.Contracts;

namespace SELDAVEX.Common.UI
{
    /// <summary>
    /// Creates the dialogs of one window. The dialogs are shown on that window's thread, so they
    /// may be created, shown and closed from any thread.
    /// </summary>
    public class DialogManager : IDialogManager
    {
        private readonly Window owner;

        private DialogManager(Window owner)
        {
            this.owner = owner;
        }

        public static IDialogManager Instance(Window owner)
        {
            return new DialogManager(owner);
        }

        public IMessageDialog CreateMessageDialog(string message, string caption, DialogButtons dialogButtons, DialogIcon dialogIcon,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return new MessageDialog(owner, () => new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, MaxWidth = 400 },
                caption, dialogButtons, dialogIcon, defaultResult);
        }

        public IMessageDialog CreateCustomContentDialog(UIElement content, string caption, DialogButtons dialogButtons, DialogIcon dialogIcon,
            MessageBoxResult defaultResult = MessageBoxResult.None)
        {
            return new MessageDialog(owner, () => content, caption, dialogButtons, dialogIcon, defaultResult);
        }
    }
}
