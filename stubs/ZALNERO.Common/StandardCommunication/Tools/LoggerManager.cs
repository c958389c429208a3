// Stand-in for the maker's ZALNERO.Common.StandardCommunication.Tools.LoggerManager and ILoggerManager (library
// not in this repository): a trace of the commands and events of one device, written to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Linq;
using ZALNERO.Common.CommunicationTools;

namespace ZALNERO.Common.StandardCommunication.Tools
{
    /// <summary>Switches a device's trace on and off.</summary>
    public interface ILoggerManager
    {
        bool Enabled { get; set; }
    }

    public static class LoggerManager
    {
        /// <summary>Traces each command and event of the helper as "name: code ..." lines, except the codes given
        /// (frequent ones that would flood the trace).</summary>
        public static ILoggerManager CreateTraceLogger(string name, CommunicationHelper communicationHelper, params Enum[] excludedCodes)
        {
            var logger = new TraceLogger();
            var excluded = excludedCodes.Select(code => $"0x{Convert.ToUInt16(code):X4} ").ToArray();
            communicationHelper.Trace = line =>
            {
                if (logger.Enabled && !excluded.Any(line.StartsWith))
                    Trace.WriteLine(name + ": " + line);
            };
            return logger;
        }

        private class TraceLogger : ILoggerManager
        {
            public bool Enabled { get; set; } = true;
        }
    }
}
