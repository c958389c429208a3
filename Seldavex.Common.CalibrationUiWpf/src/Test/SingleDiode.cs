/*
 * Wraps one LED by its index: setting On stores the value and sends Enabled or Disabled for that
 * index to the LED control.
 */
using ZALNERO.Common.GeneralHardware.Auxiliary;
using System;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
    public class SingleDiode
    {
        private readonly ILedControl ledControl;
        private bool on;

        public SingleDiode(ILedControl ledControl, int index)
        {
            Index = index;

            this.ledControl = ledControl;
        }

        public int Index { get; private set; }

        public bool On
        {
            get { return on; }
            set
            {
                on = value;

                // With no LED control the state is only stored.
                if (ledControl != null)
                {
                    ledControl.SetSingleDiode(Index, on ? LedState.Enabled : LedState.Disabled);
                }
            }
        }
    }
}
