/*
 * Builds paths relative to the WF wave file directory. Hidden material uses the same name with an
 * underscore prefix.
 */
using System.IO;

namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    internal static class ManagerSpeechHelper
    {
        internal const string CdTitleFilename = "CDTITLE.TXT";
        internal const string WaveFileDirectory = "WF";

        internal static string GetMaterialPath(string name)
        {
            return Path.Combine(WaveFileDirectory, name);
        }

        /// <summary>
        /// For example, name "ABC" gives WF\_ABC on Windows.
        /// </summary>
        internal static string GetHiddenMaterialPath(string name)
        {
            return Path.Combine(WaveFileDirectory, "_" + name);
        }
    }
}
