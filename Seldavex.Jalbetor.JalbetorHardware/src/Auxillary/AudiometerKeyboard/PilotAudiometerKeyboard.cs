/*
 * Translates keyboard-link messages for this keyboard into IAudiometerKeyboard Key events.
 * Function-key codes go through a fixed table, and the tone switch maps to Key.Tone.
 * External-keyboard messages go to an ExternalKeyboardHandler, and its KeyDown and KeyUp are
 * raised again as this object's events. No Shift bits are cleared and rotary messages are not
 * handled, so such messages produce no event.
 */
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.AudiometerKeyboard
{
    internal class PilotAudiometerKeyboard : IAudiometerKeyboard
    {
        public event KeyChangeEvent KeyDown = a => { };
        public event KeyChangeEvent KeyUp = a => { };

        private readonly ExternalKeyboardHandler externalKeyboardHandler;
        /// <summary>
        /// Only these 13 function keys are recognised; any other code, including one with Shift
        /// bits set, raises nothing.
        /// </summary>
        private readonly Dictionary<KeyNumber, Key> keyMap = new Dictionary<KeyNumber, Key>
        {
            { KeyNumber.KeyF1, Key.KeyF1 },
            { KeyNumber.KeyF2, Key.KeyF2 },
            { KeyNumber.KeyF3, Key.KeyF3 },
            { KeyNumber.KeyF4, Key.KeyF4 },
            { KeyNumber.KeyF5, Key.KeyF5 },
            { KeyNumber.KeyF6, Key.KeyF6 },
            { KeyNumber.FTest, Key.FTest },
            { KeyNumber.FreqUp, Key.FreqUp },
            { KeyNumber.FreqDown, Key.FreqDown },
            { KeyNumber.FSession, Key.FSession },
            { KeyNumber.FPrint, Key.FPrint },
            { KeyNumber.KeyFSetup, Key.FSetup },
            { KeyNumber.FDelete, Key.FDelete }
        };

        public PilotAudiometerKeyboard(CommunicationHelper communicationHelper, KeyboardCommunication keyboardCommunication)
        {
            this.externalKeyboardHandler = new ExternalKeyboardHandler(communicationHelper);
            // The lambdas read this object's events at the moment they are raised, so subscribers
            // added to this keyboard later still receive external-keyboard keys.
            this.externalKeyboardHandler.KeyDown += key => { this.KeyDown(key); };
            this.externalKeyboardHandler.KeyUp += key => { this.KeyUp(key); };
            keyboardCommunication.KeyChange += this.OnKeyChange;
        }

        private void OnKeyChange(FuncKey keyCommand, KeyNumber key)
        {
            switch (keyCommand)
            {
                case FuncKey.KeyDown:
                    if (this.keyMap.ContainsKey(key))
                        this.KeyDown(this.keyMap[key]);
                    break;
                case FuncKey.KeyUp:
                    if (this.keyMap.ContainsKey(key))
                        this.KeyUp(this.keyMap[key]);
                    break;
                case FuncKey.ToneDown:
                    this.KeyDown(Key.Tone);
                    break;
                case FuncKey.ToneUp:
                    this.KeyUp(Key.Tone);
                    break;
                // The raw key number is passed on unmapped; the handler pairs successive messages
                // into a key-down and a key-up and casts the code directly to Key.
                case FuncKey.ExternalKeyboard:
                    this.externalKeyboardHandler.OnKeyChange(key);
                    break;
            }
        }

        /// <summary>
        /// Always throws; calibration is not available for this keyboard.
        /// </summary>
        public void Calibrate()
        {
            throw new System.NotSupportedException();
        }

        public bool IsDialesLose { get => false; set { } }
    }
}
