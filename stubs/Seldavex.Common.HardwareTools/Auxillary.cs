// Stand-in for the maker's Seldavex.Common.HardwareTools.Auxillary (library not in this repository).
using System;
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.StandardCommunication.Tools;

namespace Seldavex.Common.HardwareTools.Auxillary
{
    /// <summary>The monitor output of a device without a monitor to route: it offers no outputs.</summary>
    public class DummyMonitorOutputControl : IMonitorOutput
    {
        public IEnumerable<MonitorOutput> SupportedOutputs { get; } = new MonitorOutput[0];
        public MonitorOutput Output { get; set; }
    }

    /// <summary>Switches a device's trace off until disposed, then back to what it was.</summary>
    public static class DisableRestoreLoggingWrapper
    {
        public static IDisposable Create(ILoggerManager loggerManager) => new Restorer(loggerManager);

        private class Restorer : IDisposable
        {
            private readonly ILoggerManager loggerManager;
            private readonly bool enabled;

            public Restorer(ILoggerManager loggerManager)
            {
                this.loggerManager = loggerManager;
                if (loggerManager == null)
                    return;
                enabled = loggerManager.Enabled;
                loggerManager.Enabled = false;
            }

            public void Dispose()
            {
                if (loggerManager != null)
                    loggerManager.Enabled = enabled;
            }
        }
    }
}
