namespace SELDAVEX.Common.UI.Contracts
{
    /// <summary>
    /// The icon of a dialog. Exclamation/Warning and Asterisk/Information are two names of one
    /// value each, as in MessageBoxImage.
    /// </summary>
    public enum DialogIcon
    {
        None,
        Hand,
        Question,
        Exclamation,
        Warning = Exclamation,
        Asterisk,
        Information = Asterisk,
    }
}
