/*
 * Translates key and dial messages from the keyboard link into the generic Key events of
 * IAudiometerKeyboard. Push-button codes have the Shift bits cleared and are then looked up in a
 * fixed table. Rotary dials and the tone switch are mapped directly, and each dial direction
 * reuses KeyUp or KeyDown with Key.Frequency or Key.Level. Calibration is not supported, and the
 * dial property always reads false.
 */
using System.Collections.Generic;
using Seldavex.Jalbetor.JalbetorHardware.Communication.Keyboard;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.AudiometerKeyboard
{
    internal class CenturionAudiometerKeyboard : IAudiometerKeyboard
    {
        /// <summary>
        /// Any code not in this table, after the Shift bits are cleared, is dropped without raising
        /// an event.
        /// </summary>
        private readonly Dictionary<KeyNumber, Key> keyMap = new Dictionary<KeyNumber, Key>
        {
            { KeyNumber.KeyFSetup, Key.FSetup },
            { KeyNumber.KeyF1, Key.KeyF1 },
            { KeyNumber.KeyF2, Key.KeyF2 },
            { KeyNumber.KeyF3, Key.KeyF3 },
            { KeyNumber.KeyF4, Key.KeyF4 },
            { KeyNumber.KeyF5, Key.KeyF5 },
            { KeyNumber.KeyF6, Key.KeyF6 },
            { KeyNumber.FreqDown, Key.FreqDown },
            { KeyNumber.FreqUp, Key.FreqUp },
            { KeyNumber.FTest, Key.FTest },
            { KeyNumber.FDelete, Key.FDelete },
            { KeyNumber.FSession, Key.FSession },
            { KeyNumber.FPrint, Key.FPrint },
            { KeyNumber.TalkForward, Key.TalkForward },
            { KeyNumber.ToneWarble, Key.ToneWarble },
            { KeyNumber.ExtRange, Key.ExtRange },
            { KeyNumber.Masking, Key.Masking },
            { KeyNumber.Synch, Key.Synch },
            { KeyNumber.Store, Key.Store },
            { KeyNumber.Right, Key.Right },
            { KeyNumber.Left, Key.Left },
            { KeyNumber.Bone, Key.Bone },
            { KeyNumber.ManRev, Key.ManRev },
            { KeyNumber.SingleMulti, Key.SingleMulti },
            { KeyNumber.Shift, Key.Shift },
        };

        public event KeyChangeEvent KeyDown = a => { };
        public event KeyChangeEvent KeyUp = a => { };

        public CenturionAudiometerKeyboard(KeyboardCommunication keyboardCommunication)
        {
            keyboardCommunication.KeyChange += this.OnKeyChange;
        }

        private void OnKeyChange(FuncKey keyCommand, KeyNumber key)
        {
            switch (keyCommand)
            {
                case FuncKey.KeyDown:
                    // Shift on its own is left unchanged so that it still matches its table entry.
                    // For any other code the Shift bits are cleared, so a code made of Shift plus
                    // another key's bits is reported as that key, and the shift state is lost.
                    if (key != KeyNumber.Shift)
                    {
                        key = key & ~KeyNumber.Shift;
                    }
                    if(this.keyMap.ContainsKey(key)) 
                        this.KeyDown(this.keyMap[key]);
                    break;
                case FuncKey.KeyUp:
                    // The same Shift clearing as on key-down, so a release maps to the same Key as
                    // its press.
                    if (key != KeyNumber.Shift)
                    {
                        key = key & ~KeyNumber.Shift;
                    }
                    if(this.keyMap.ContainsKey(key))
                        this.KeyUp(this.keyMap[key]);
                    break;
                // Dial messages carry no usable key number. Turning up raises KeyUp and turning
                // down raises KeyDown for the dial's Key, so listeners read the direction from
                // which event fires.
                case FuncKey.Rotary1Up:
                    this.KeyUp(Key.Frequency);
                    break;
                case FuncKey.Rotary1Down:
                    this.KeyDown(Key.Frequency);
                    break;
                case FuncKey.Rotary2Up:
                    this.KeyUp(Key.Level);
                    break;
                case FuncKey.Rotary2Down:
                    this.KeyDown(Key.Level);
                    break;
                // The tone switch arrives as its own message types rather than as a key number, so
                // it is mapped here and not through the table.
                case FuncKey.ToneDown:
                    this.KeyDown(Key.Tone);
                    break;
                case FuncKey.ToneUp:
                    this.KeyUp(Key.Tone);
                    break;
            }
        }

        public void Calibrate()
        {
            // Always throws; callers must not call this on this keyboard.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Always reads false, and assignments are ignored.
        /// </summary>
        public bool IsDialesLose { get => false; set { } }
    }
}
