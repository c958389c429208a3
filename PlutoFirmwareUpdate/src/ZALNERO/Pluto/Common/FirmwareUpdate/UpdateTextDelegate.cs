namespace ZALNERO.Pluto.Common.FirmwareUpdate
{
    /// <summary>
    /// Posts a message, whether to ask Yes/No, and whether to show the calibration warning to
    /// the form's thread.
    /// </summary>
    delegate void UpdateTextDelegate(string message, bool prompt, bool calibrationWarning);
}
