using System.Windows;

namespace SELDAVEX.Common.UI.Contracts
{
    public interface IDialogManager
    {
        /// <summary>   A dialog showing a text. </summary>
        IMessageDialog CreateMessageDialog(string message, string caption, DialogButtons dialogButtons, DialogIcon dialogIcon,
            MessageBoxResult defaultResult = MessageBoxResult.None);

        /// <summary>   A dialog showing the given element in place of a text. </summary>
        IMessageDialog CreateCustomContentDialog(UIElement content, string caption, DialogButtons dialogButtons, DialogIcon dialogIcon,
            MessageBoxResult defaultResult = MessageBoxResult.None);
    }
}
