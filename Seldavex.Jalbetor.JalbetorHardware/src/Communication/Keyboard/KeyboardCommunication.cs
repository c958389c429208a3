using System;
using System.IO;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard
{
    /// <summary>
    /// Decodes the device's keyboard event: the function (FuncKey, 16 bits), then the keys it
    /// concerns (KeyNumber, 64 bits).
    /// </summary>
    internal class KeyboardCommunication
    {
        public KeyboardCommunication(CommunicationHelper communicationHelper)
        {
            communicationHelper.SetEventReceiver(Event.Keyboard, OnKeyboard);
        }

        public event Action<FuncKey, KeyNumber> KeyChange = (funcKey, keyNumber) => { };

        private void OnKeyboard(ushort command, Parameters parameters, Stream data, int dataLength)
        {
            var funcKey = parameters.Read<FuncKey>();
            KeyChange(funcKey, parameters.Read<KeyNumber>());
        }
    }
}
