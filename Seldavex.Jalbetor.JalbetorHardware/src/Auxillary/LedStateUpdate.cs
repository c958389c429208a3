/*
 * Turns device LED status events into per-LED change notifications. The receiver is registered on
 * each connection and removed on disconnect. Only LEDs whose state differs from the previous event
 * are reported, except the first event, which reports all 16. lastState survives a disconnect, so
 * after reconnecting, changes are measured against the last state seen before it.
 */
using System;
using ZALNERO.Common.CommonTools.BitTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    internal class LedStateUpdate : ILedStateUpdate
    {
        uint[] lastState;

        public LedStateUpdate(CommunicationHelper communicationHelper)
        {
            communicationHelper.ConnectionEstablished += () => communicationHelper.SetEventReceiver(Event.LedStatus, OnLedUpdate);
            communicationHelper.Disconnected += () => communicationHelper.RemoveEventReceiver(Event.LedStatus);
        }

        public event Action<bool?, Enum> LedChange = (a, b) => { };


        void OnLedUpdate(ushort command, ZALNERO.Common.StandardCommunication.Parameters parameters, System.IO.Stream data, int dataLength)
        {
            // The 32-bit parameter is split with BitHelper.SplitBits using 2, and entries 0 to 15
            // are read as LED states.
            var currentState = BitHelper.SplitBits(parameters.ReadUInt32(), 2);

            for (int i = 0; i < 16; i++)
            {
                var ledState = currentState[i];

                if (lastState == null || ledState != lastState[i])
                    LedChange(ledState == 3 ? (bool?)null : (ledState != 0), (CenturionLed)i);
            }

            lastState = currentState;
        }
    }
}
