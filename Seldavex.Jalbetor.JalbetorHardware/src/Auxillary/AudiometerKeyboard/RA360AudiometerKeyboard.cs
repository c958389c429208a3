/*
 * Maps keyboard messages to Key values by arithmetic instead of a table, so every key number
 * yields some Key value. GetEventAction chooses an action for each message type, and the
 * constructor's handler runs it at once. Key-down, key-up and the tone switch all go through
 * GetKey, and external-keyboard codes go to an ExternalKeyboardHandler whose events are raised
 * again here.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard;
using ZALNERO.Common.CommonTools.BitTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.AudiometerKeyboard
{
    internal class RA360AudiometerKeyboard : IAudiometerKeyboard
    {
        private readonly ExternalKeyboardHandler externalKeyboardHandler;
 
        public event KeyChangeEvent KeyDown = a => { };
        public event KeyChangeEvent KeyUp = a => { };

        public RA360AudiometerKeyboard(CommunicationHelper communicationHelper, KeyboardCommunication keyboardCommunication)
        {
            this.externalKeyboardHandler = new ExternalKeyboardHandler(communicationHelper);
            this.externalKeyboardHandler.KeyDown += key => { this.KeyDown(key); };
            this.externalKeyboardHandler.KeyUp += key => { this.KeyUp(key); };
            // Because the chosen action is invoked immediately, splitting the choice from the call
            // does not delay any event.
            keyboardCommunication.KeyChange += (funcKey, keyNumber) => this.GetEventAction(funcKey, keyNumber).Invoke();
        }

        public void Calibrate()
        {
            throw new System.NotSupportedException();
        }

        public bool IsDialesLose { get => false; set { } }

        private System.Action GetEventAction(FuncKey funcKey, KeyNumber keyNumber)
        {
            switch (funcKey)
            {
                case FuncKey.KeyDown:
                    return () => this.KeyDown(GetKey(keyNumber));
                case FuncKey.KeyUp:
                    return () => this.KeyUp(GetKey(keyNumber));
                case FuncKey.ToneDown:
                    // Tone-switch messages carry no key number of their own, so the fixed
                    // KeyNumber.ToneSwitch is converted in the same way as ordinary keys.
                    return () => this.KeyDown(GetKey(KeyNumber.ToneSwitch));
                case FuncKey.ToneUp:
                    return () => this.KeyUp(GetKey(KeyNumber.ToneSwitch));
                case FuncKey.ExternalKeyboard:
                    return () => this.externalKeyboardHandler.OnKeyChange(keyNumber);
                default:
                    // Any other message type, such as a rotary turn, gets an empty action and
                    // raises nothing.
                    return () => { };
            }
        }
        
        /// <summary>
        /// A number whose highest set bit has index n, as BitHelper.GetHighestIndex reports it,
        /// becomes Key 100000 + n. Any lower set bits do not change the result.
        /// </summary>
        private static Key GetKey(KeyNumber number)
        {
            return (Key) (BitHelper.GetHighestIndex((ulong) number) + 100000);
        }
    }
}
