/*
 * Sends SetEvents with 1 once a connection is established and with 0 while disconnecting. Each
 * Init call adds another pair of handlers, so one call per helper is enough.
 */
using ZALNERO.Common.CommunicationTools;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware
{
    /// <summary>
    /// Tells the Jalbetor to broadcast events.
    /// </summary>
    internal static class EventEnabler
    {
        internal static void Init(CommunicationHelper communicationHelper)
        {
            communicationHelper.ConnectionEstablished += () =>
            {
                communicationHelper.SendCommand(Command.SetEvents, (byte)1);
            };

            communicationHelper.Disconnecting += () =>
            {
                communicationHelper.SendCommand(Command.SetEvents, (byte)0);
            };
        }
    }
}
