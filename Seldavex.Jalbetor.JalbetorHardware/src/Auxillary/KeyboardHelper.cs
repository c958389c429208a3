/*
 * Forwards key presses and releases to the device as PutCommand messages. Negative key codes are
 * treated as CenturionKey values and translated into separate up or down function codes, and
 * unmapped negative keys are dropped silently. Non-negative codes are sent as a generic key-down
 * or key-up function carrying the key number.
 */
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{

    /// <summary>
    /// <see cref="IKeyboardHelper"/>
    /// </summary>
    internal class KeyboardHelper : IKeyboardHelper
    {
        readonly CommunicationHelper communicationHelper;

        public KeyboardHelper(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        /// <summary>
        /// The empty handler lets the event be raised without a null check.
        /// </summary>
        public event System.Action IsDialeLoseChanged = () => { };

        public void OnKeyDown(int key)
        {
            if (key < 0)
            {
                var function = GetDownFunction((CenturionKey)key);

                if (function != CenturionKey.None)
                    communicationHelper.SendCommand16Bit(Command.PutCommand, function, 0);
            }
            else
                communicationHelper.SendCommand(Command.PutCommand, (short)CenturionKey.KeyDownFunction, key);
        }

        public void OnKeyUp(int key)
        {
            if (key < 0)
            {
                var function = GetUpFunction((CenturionKey)key);

                if (function != CenturionKey.None)
                    communicationHelper.SendCommand16Bit(Command.PutCommand, function, 0);
            }
            else
                communicationHelper.SendCommand(Command.PutCommand, (short)CenturionKey.KeyUpFunction, key);
        }


        /// <summary>
        /// Only Tone, Patient, Rotary1 and Rotary2 have release codes. Any other key returns None.
        /// </summary>
        static CenturionKey GetUpFunction(CenturionKey centurionKey)
        {
            switch (centurionKey)
            {
                case CenturionKey.Tone:
                    return CenturionKey.ToneUp;
                case CenturionKey.Patient:
                    return CenturionKey.PatientUp;
                case CenturionKey.Rotary2:
                    return CenturionKey.Rotary2Up;
                case CenturionKey.Rotary1:
                    return CenturionKey.Rotary1Up;
            }
            return CenturionKey.None;
        }

        /// <summary>
        /// Mirrors GetUpFunction for presses, with the same four keys and None for all others.
        /// </summary>
        static CenturionKey GetDownFunction(CenturionKey centurionKey)
        {
            switch (centurionKey)
            {
                case CenturionKey.Tone:
                    return CenturionKey.ToneDown;
                case CenturionKey.Patient:
                    return CenturionKey.PatientDown;
                case CenturionKey.Rotary2:
                    return CenturionKey.Rotary2Down;
                case CenturionKey.Rotary1:
                    return CenturionKey.Rotary1Down;
            }
            return CenturionKey.None;
        }
    }
}
