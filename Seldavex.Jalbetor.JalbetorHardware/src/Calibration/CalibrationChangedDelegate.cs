/*
 * A parameterless callback, so it carries no details about the change.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
    delegate void CalibrationChangedDelegate();
}
