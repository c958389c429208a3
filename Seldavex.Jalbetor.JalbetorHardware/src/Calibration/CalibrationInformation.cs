using System;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
    /// <summary>
    /// The dates of the device's calibration. GetCalibrationDate replies with the last and the next
    /// calibration date, each as year (from 2000), month, day bytes; a save stores today as the last
    /// date with the next one.
    /// </summary>
    internal class CalibrationInformation : ICalibrationInformation
    {
        private readonly CommunicationHelper communicationHelper;
        private DateTime? nextCalibrationDate;

        public CalibrationInformation(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
        }

        public DateTime LastCalibrationDate => ReadDates().Item1;

        /// <summary>
        /// The date set here is sent with the next save.
        /// </summary>
        public DateTime NextCalibrationDate
        {
            get => nextCalibrationDate ?? ReadDates().Item2;
            set => nextCalibrationDate = value;
        }

        /// <summary>
        /// Writes the parameters of SaveCalibrationData: today, then the next calibration date.
        /// </summary>
        internal void Save(ref Parameters parameters)
        {
            var next = NextCalibrationDate;
            WriteDate(ref parameters, DateTime.Today);
            WriteDate(ref parameters, next);
        }

        private Tuple<DateTime, DateTime> ReadDates()
        {
            var parameters = communicationHelper.SendCommand(Command.GetCalibrationDate);
            return Tuple.Create(ReadDate(ref parameters), ReadDate(ref parameters));
        }

        private static DateTime ReadDate(ref Parameters parameters)
        {
            var year = parameters.ReadByte();
            var month = parameters.ReadByte();
            var day = parameters.ReadByte();
            // A device that was never calibrated holds no valid date.
            return month == 0 || day == 0 ? DateTime.MinValue : new DateTime(2000 + year, month, day);
        }

        private static void WriteDate(ref Parameters parameters, DateTime date)
        {
            var valid = date.Year >= 2000;
            parameters.Write<byte>(valid ? date.Year - 2000 : 0);
            parameters.Write<byte>(valid ? date.Month : 0);
            parameters.Write<byte>(valid ? date.Day : 0);
        }
    }
}
