using System.Windows;

namespace SELDAVEX.Common.UI.Contracts
{
    public interface IMessageDialog : IDialog
    {
        /// <summary>
        /// Shows the dialog modally and returns the button pressed, or None when it was closed
        /// without a button.
        /// </summary>
        MessageBoxResult Show();
    }
}
