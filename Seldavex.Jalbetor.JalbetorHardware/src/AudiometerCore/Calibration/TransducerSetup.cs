/*
 * A plain mutable transducer setup. It starts as Undefined, with an empty serial and not
 * linearized, until a caller assigns real values.
 */
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    class TransducerSetup : ITransducerSetup
    {
        public TransducerSetup()
        {
            TransducerType = TransducerType.Undefined;
            Serial = "";
            Linearized = false;
        }

        public TransducerType TransducerType { get; set; }

        public string Serial { get; set; }

        public bool Linearized { get; set; }
    }
}
