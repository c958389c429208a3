namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>   The size of an IconButton's icon. </summary>
    public enum IconSize
    {
        Medium,
        Large,
    }
}
