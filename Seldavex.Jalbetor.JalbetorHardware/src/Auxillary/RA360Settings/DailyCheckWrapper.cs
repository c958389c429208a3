/*
 * Reads the device's daily-check record on each Load call and exposes it as plain properties: the
 * last biological and listening check times, whether each check passed, and per-ear levels paired
 * with frequencies. A failed read leaves every property at a fallback value instead of throwing,
 * so callers can still query the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.ExceptionTools;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.RA360Settings
{
    internal class DailyCheckWrapper
    {
        public DateTime LastBioCheck { get; private set; }
        public bool BioCheckResult { get; private set; }
        public (int frequency, double level)[] BioCheckLevelsLeft { get; set; }
        public (int frequency, double level)[] BioCheckLevelsRight { get; private set; }
        public DateTime LastListeningCheck { get; private set; }
        public bool ListeningCheckResult { get; private set; }

        public void Load(CommunicationHelper communicationHelper)
        {
            // When the read fails with CommandFailedException, the fallback lambda yields null,
            // and each ?. below carries that null forward.
            var dailyCheck =
                ExceptionHelper.TryCatchFinally<DailyCheck?, CommandFailedException>(
                    () =>
                        communicationHelper.SendCommandGetData(Command.ReadDailyCheck).ReadStructure<DailyCheck>(),
                    () => null);
            
            LastBioCheck = VersionHelper.GetDatetimeFromFirmware(dailyCheck?.BioDate, dailyCheck?.BioTime);
            LastListeningCheck = VersionHelper.GetDatetimeFromFirmware(dailyCheck?.ListenDate, dailyCheck?.ListenTime);
            // A null record makes the lifted comparison false, so a missing record reads as a
            // failed check rather than a passed one.
            ListeningCheckResult = dailyCheck?.ListenResult == BiologicalError.None;
            BioCheckLevelsRight = ConvertLevels(dailyCheck?.LevelsRight);
            BioCheckLevelsLeft = ConvertLevels(dailyCheck?.LevelsLeft);
            BioCheckResult = dailyCheck?.BioResult == BiologicalError.None;
        }

        /// <summary>
        /// Pairs each raw level with a standard frequency, skipping the first standard frequency.
        /// Zip stops at the shorter sequence, so extra entries on either side are dropped. Raw
        /// values are in tenths, so 125 becomes 12.5.
        /// </summary>
        private static (int frequency, double level)[] ConvertLevels(IEnumerable<short> rawLevels)
        {
            if (rawLevels != null)
            {
                return ZALNERO.Common.CommonTools.Constants.StandardFrequencies.Skip(1)
                    .Zip(rawLevels, (frequency, level) => (frequency, level / 10.0))
                    .ToArray();
            }
            // A null input, as after a failed read, gives an empty array rather than null.
            return new(int frequency, double level)[0];
        }
    }
}
