/*
 * Decodes external-keyboard codes that arrive as a pair of messages. The first non-zero code is
 * raised as KeyDown and remembered. The next message raises KeyUp for that remembered key,
 * whatever code it carries, and then clears it.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.AudiometerKeyboard
{
    internal class ExternalKeyboardHandler
    {
        public event KeyChangeEvent KeyDown = a => { };
        public event KeyChangeEvent KeyUp = a => { };

        private int? externalKeyValue;

        public ExternalKeyboardHandler(CommunicationHelper communicationHelper)
        {
            // Reconnecting clears a half-finished press, so the next code is treated as a new
            // key-down.
            communicationHelper.ConnectionEstablished += () => { this.externalKeyValue = null; };
        }

        public void OnKeyChange(KeyNumber keyNumber)
        {
            // While a key is pending, the incoming code is ignored; for example, codes 5 then 9
            // give KeyDown for Key 5 and then KeyUp for Key 5. A zero code with nothing pending is
            // ignored.
            int key = this.externalKeyValue ?? (int)keyNumber;
            if (key == 0)
                return;
            KeyChangeEvent triggerEvent = this.externalKeyValue == null ? this.KeyDown : this.KeyUp;
            this.externalKeyValue = this.externalKeyValue == null ? key : (int?)null;
            triggerEvent?.Invoke((Key)key);
        }
    }
}
