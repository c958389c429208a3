using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    /// <summary>
    /// The free field loudspeakers of a product with free field outputs: their configuration, which the
    /// calibration setup loads from and saves to the free field plug, and the transducer of the free field output.
    /// </summary>
    class FreeFieldSetup : IFreeFieldSetup
    {
        readonly ITransducerSetup transducerSetup;

        public FreeFieldSetup(ITransducerSetup transducerSetup)
        {
            this.transducerSetup = transducerSetup;
        }

        public FreeFieldConfiguration FreeFieldConfiguration { get; set; }

        public TransducerType TransducerType => transducerSetup.TransducerType;

        /// <summary>
        /// The loudspeaker angle of the configuration; the amplifier plug configurations are at 0.
        /// </summary>
        public int GetFreeFieldAngle(OutputTransducer output)
        {
            switch (FreeFieldConfiguration)
            {
                case FreeFieldConfiguration.Angle45:
                    return 45;
                case FreeFieldConfiguration.Angle90:
                    return 90;
                default:
                    return 0;
            }
        }
    }
}
