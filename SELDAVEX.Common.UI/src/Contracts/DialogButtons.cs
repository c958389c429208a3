namespace SELDAVEX.Common.UI.Contracts
{
    /// <summary>
    /// The buttons of a dialog. OK/Ok and OKCancel/OkCancel are two spellings of one value each.
    /// </summary>
    public enum DialogButtons
    {
        OK,
        Ok = OK,
        OKCancel,
        OkCancel = OKCancel,
        YesNo,
        YesNoCancel,

        /// <summary>   No buttons: the dialog is closed from code. </summary>
        No,
    }
}
