/*
 * Holds a bool value through HandlerBase<bool>, adding no members of its own.
 */
using Seldavex.Common.HardwareTools.Handlers;

namespace Seldavex.Common.CalibrationUiWpf.ValueHandlers
{
    public class IsLeftSideHandler : HandlerBase<bool>
    {
        public IsLeftSideHandler(bool value)
            : base(value)
        {
        }
    }
}
