namespace SELDAVEX.Common.UI.Contracts
{
    /// <summary>   A dialog that can be closed from code, from any thread. </summary>
    public interface IDialog
    {
        void Close();
    }
}
