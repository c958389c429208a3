using System;

namespace SELDAVEX.Common.UI.Controls
{
    /// <summary>
    /// The animations of a PageTransition. Bit flags: PageTransition adds one animation for each
    /// flag that is set.
    /// </summary>
    [Flags]
    public enum PageTransitionType
    {
        Fade = 1,
        Slide = 2,
        SlideBack = 4,
        Grow = 8,
        Spin = 16,
        Flip = 32,
        SlideAndFade = Slide | Fade,
    }
}
