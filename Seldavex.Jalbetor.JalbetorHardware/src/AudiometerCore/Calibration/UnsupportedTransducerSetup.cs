/*
 * A fixed placeholder setup that always reports Undefined, an empty serial and not linearized. Its
 * setters discard whatever is assigned.
 */
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    class UnsupportedTransducerSetup : ITransducerSetup
    {
        #region ITransducerSetup members

        public TransducerType TransducerType
        {
            get { return TransducerType.Undefined; }

            set { }
        }

        public string Serial
        {
            get { return ""; }

            set { }
        }

        public bool Linearized
        {
            get { return false; }
        }

        #endregion
    }
}
