namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>
    /// A screen stepped by keys (ShortcutControlExtentions.HandlePreviewKeyDown): Navigate moves to the next or
    /// previous selection, AdjustChange moves the value being adjusted by a number of steps.
    /// </summary>
    public interface IShortcutControl
    {
        void Navigate(bool goForward);

        void AdjustChange(int step);
    }

    /// <summary>
    /// A screen that can keep its selection for its next activation.
    /// </summary>
    public interface ICanPreserveState
    {
        void PreserveState();
    }
}
