using System;

namespace Seldavex.Common.AutoAudiometerInterface.Exceptions
{
    /// <summary>
    /// When an AAI report is accessed when in a non compliant mode (e.g. reporting in free-field mode)
    /// </summary>
    public class InvalidModeException : ApplicationException
    {
    }
}
