// Part of the simulated Jalbetor units (see JalbetorDevice.cs): formatting the unit's data storage. The unit
// reports the end of a format with an event.
using System;
using System.Threading;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort FormatDataFlash = 1032, FormatCompleteEvent = 0x2506;
        private const int FormatKey = 0x5555;
        private Timer formatTimer;

        /// <summary>How long a format takes.</summary>
        public TimeSpan FormatTime { get; set; } = TimeSpan.FromSeconds(1);

        /// <summary>How many formats the unit has completed.</summary>
        public int Formats { get; private set; }

        /// <summary>Formats when given the key 0x5555 (after a 16-bit 0); the event's result (after two bytes, an
        /// Int32) is 1 for a completed format, 0 for a refused one.</summary>
        [Command(FormatDataFlash)]
        private void OnFormatDataFlash(ref Parameters parameters, byte[] data)
        {
            parameters.ReadUInt16();
            var formatted = parameters.ReadInt32() == FormatKey;
            parameters.Clear();
            formatTimer = new Timer(state =>
            {
                if (formatted)
                    Formats++;
                var result = new Parameters();
                result.Write((ushort)0);
                result.Write(formatted ? 1 : 0);
                SendEvent(FormatCompleteEvent, result);
            }, null, FormatTime, Timeout.InfiniteTimeSpan);
        }
    }
}
