/*
 * Another HandlerBase<bool> wrapper whose only member passes the initial value on.
 */
using Seldavex.Common.HardwareTools.Handlers;

namespace Seldavex.Common.CalibrationUiWpf.ValueHandlers
{
    public class ServiceModeHandler : HandlerBase<bool>
    {
        public ServiceModeHandler(bool value)
            : base(value)
        {
        }
    }
}
