namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>   The size of an IconButton. </summary>
    public enum ButtonSize
    {
        Medium,
        Large,
    }
}
