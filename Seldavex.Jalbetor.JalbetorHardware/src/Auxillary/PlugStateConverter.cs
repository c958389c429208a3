/*
 * Translates the device's reported plug states into the general PlugState values, filling the
 * SingleConverter base with one pair per hardware code when it is constructed.
 */
using ZALNERO.Common.CommonTools.ConvertTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;


namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// Several hardware codes share one PlugState target, so the mapping runs many to one.
    /// </summary>
    class PlugStateConverter : SingleConverter<HardwarePlugState, PlugState>
    {
        /// <summary>
        /// Both the normal and external-speaker variants are mapped the same way. Every wiring or
        /// sense fault becomes PlugNoSense.
        /// </summary>
        public PlugStateConverter()
        {
            Add(HardwarePlugState.Correct, PlugState.PlugActivated);
            Add(HardwarePlugState.ExtSpeakerCorrect, PlugState.PlugActivated);

            Add(HardwarePlugState.NotCorrect, PlugState.NotInPort);
            Add(HardwarePlugState.ExtSpeakerNotCorrect, PlugState.NotInPort);


            // An unrecognised plug type stays Unknown instead of joining the fault group that
            // follows.
            Add(HardwarePlugState.UnknownType, PlugState.Unknown);
            Add(HardwarePlugState.AudiometryDialogNotConnected, PlugState.PlugNoSense);
            Add(HardwarePlugState.TdhNotPlugged, PlugState.PlugNoSense);
            Add(HardwarePlugState.TdhTwistedPinsOrWire, PlugState.PlugNoSense);
            Add(HardwarePlugState.ShortPin5, PlugState.PlugNoSense);
            Add(HardwarePlugState.HighLeak, PlugState.PlugNoSense);

            // NotAvailable maps to the PlugState of the same name.
            Add(HardwarePlugState.NotAvailable, PlugState.NotAvailable);

        }
    }
}
