// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the calibration the unit keeps per plug, as the PC
// writes it (WriteTransducerCalibrationData) and reads it back (ReadTransducerData2), the filter coefficients of each
// plug, the calibration dates written with a save, and the transducer calibration (the signal the unit plays while
// the PC calibrates a transducer). A plug starts with the hex data of "Calibration<plug>=" in the data file, or with
// none (an uncalibrated plug answers an empty block); "CalibrationDates=" gives the last and next date (yyyy-MM-dd).
// A locked unit refuses calibration writes until it is activated (see JalbetorDevice.Lock.cs).
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadTransducerData2 = 0x400D, WriteTransducerCalibrationData = 0x800D, WriteFilterCoef = 0x800E,
            SaveCalibrationData = 1541, GetCalibrationDate = 2053, SetTransducerCalibration = 1544, SetTransducerCalibrationLevel = 1545,
            ExitTransducerCalibration = 1543;

        /// <summary>The calibration data of each plug (by the plug's code).</summary>
        public Dictionary<short, byte[]> Calibration { get; } = new Dictionary<short, byte[]>();

        /// <summary>The filter coefficients of each plug (by the plug's code).</summary>
        public Dictionary<short, byte[]> Filters { get; } = new Dictionary<short, byte[]>();

        /// <summary>The last and the next calibration date, each as year from 2000, month, day.</summary>
        public byte[] CalibrationDates { get; private set; }

        /// <summary>While the PC calibrates a transducer, what the unit plays: transducer type, output, signal (with the
        /// filter bits), frequency index, distance of the calibration level below the maximum and calibration value
        /// (tenths of a dB), then the theoretical maximum (tenths of a dB SPL, 0 until the PC sets a level); null
        /// otherwise.</summary>
        public short[] TransducerCalibration { get; private set; }

        [Load]
        private void LoadCalibration()
        {
            CalibrationDates = Value("CalibrationDates", "2000-00-00,2000-00-00").Split(',')
                .SelectMany(date => date.Split('-').Select(int.Parse).Select((n, i) => (byte)(i == 0 ? n - 2000 : n))).ToArray();
        }

        [Start]
        private void StartCalibration() => TransducerCalibration = null;

        [Command(ReadTransducerData2)]
        private byte[] OnReadTransducerData2(ref Parameters parameters)
        {
            var plug = parameters.ReadInt16();
            parameters.Clear();
            if (!Calibration.TryGetValue(plug, out var data))
                Calibration[plug] = data = Hex("Calibration" + plug);
            return data;
        }

        [Command(WriteTransducerCalibrationData)]
        private void OnWriteTransducerCalibrationData(ref Parameters parameters, byte[] data)
        {
            CheckUnlocked();
            Calibration[parameters.ReadInt16()] = data;
            parameters.Clear();
        }

        [Command(WriteFilterCoef)]
        private void OnWriteFilterCoef(ref Parameters parameters, byte[] data)
        {
            CheckUnlocked();
            Filters[parameters.ReadInt16()] = data;
            parameters.Clear();
        }

        /// <summary>Stores the calibration dates: last, next (3 bytes each).</summary>
        [Command(SaveCalibrationData)]
        private void OnSaveCalibrationData(ref Parameters parameters, byte[] data)
        {
            CheckUnlocked();
            CalibrationDates = parameters.Parameters8.Take(6).ToArray();
            parameters.Clear();
        }

        [Command(GetCalibrationDate)]
        private void OnGetCalibrationDate(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            parameters.Write(CalibrationDates);
        }

        [Command(SetTransducerCalibration)]
        private void OnSetTransducerCalibration(ref Parameters parameters, byte[] data)
        {
            CheckUnlocked();
            var values = new short[7];
            for (int i = 0; i < 6; i++)
                values[i] = parameters.ReadInt16();
            TransducerCalibration = values;
            parameters.Clear();
        }

        /// <summary>The calibration value and the theoretical maximum the PC sets while the signal plays (nothing
        /// plays otherwise).</summary>
        [Command(SetTransducerCalibrationLevel)]
        private void OnSetTransducerCalibrationLevel(ref Parameters parameters, byte[] data)
        {
            if (TransducerCalibration != null)
            {
                TransducerCalibration[5] = parameters.ReadInt16();
                TransducerCalibration[6] = parameters.ReadInt16();
            }
            parameters.Clear();
        }

        [Command(ExitTransducerCalibration)]
        private void OnExitTransducerCalibration(ref Parameters parameters, byte[] data)
        {
            TransducerCalibration = null;
            parameters.Clear();
        }
    }
}
