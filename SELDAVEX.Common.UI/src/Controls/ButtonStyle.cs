namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>   The look of an IconButton, chosen by the background it stands on. </summary>
    public enum ButtonStyle
    {
        DarkBackground,
    }
}
