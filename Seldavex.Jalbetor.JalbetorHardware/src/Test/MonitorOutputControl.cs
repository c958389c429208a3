/*
 * Holds the selected monitor output and reports each assignment to the callback given at
 * construction.
 */
using System;
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Test
{
    /// <summary>
    /// Implements control of monitor output for JALBETOR
    /// </summary>
    internal class MonitorOutputControl : IMonitorOutput
    {
        private readonly Action<MonitorOutput> updateAction;
        /// <summary>
        /// The output is Left until set; SupportedOutputs offers only Left and Right.
        /// </summary>
        private MonitorOutput output = MonitorOutput.Left;

        public MonitorOutputControl(Action<MonitorOutput> updateAction)
        {
            this.updateAction = updateAction;
        }

        public IEnumerable<MonitorOutput> SupportedOutputs
        {
            get
            {
                yield return MonitorOutput.Left;
                yield return MonitorOutput.Right;
            }
        }

        public MonitorOutput Output
        {
            get { return output; }
            set
            {
                // The callback runs on every assignment, even when the value is unchanged.
                output = value;
                updateAction(value);
            }
        }

        /// <summary>
        /// These get-only properties are never assigned, so they stay false; the settable ones
        /// below only store the value.
        /// </summary>
        public Boolean SupportsExternalInput { get; }

        public int ExternalInputMask { get; set; }

        public Boolean SupportsMasterVolume { get; }

        public Double MasterVolume { get; set; }

        public Boolean SupportsMonitorRouting { get; }

        public MonitorRouting MonitorRouting { get; set; }
    }
}
