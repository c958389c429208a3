// Stand-in for the maker's Seldavex.Common.HardwareTools.Extentions (library not in this repository).
using System;
using System.Linq.Expressions;
using Seldavex.Common.HardwareTools.Auxillary;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer.RemoteControl;
using ZALNERO.Common.StandardCommunication.Tools;

namespace Seldavex.Common.HardwareTools.Extentions
{
    public static class HardwareExtentions
    {
        public static bool IsError(this Error error) => error != Error.NoError;

        /// <summary>Calls action each time the property becomes value, and at once when it is value now.</summary>
        public static void SubscribeInvoked<T>(this IHardwareModel model, Expression<Func<T>> property, T value, Action action)
        {
            model.Subscribe(property, newValue =>
            {
                if (Equals(newValue, value))
                    action();
            }, true);
        }

        /// <summary>Runs the function with the hardware's trace switched off.</summary>
        public static T DisableRestoreLogging<T>(this IGeneralHardware hardware, Func<T> function)
        {
            using (DisableRestoreLoggingWrapper.Create(hardware.GetInterface<ILoggerManager>()))
                return function();
        }
    }
}
