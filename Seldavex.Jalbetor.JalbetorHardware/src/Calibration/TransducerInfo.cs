using System.Collections.Generic;
using System.Linq;
using System.Text;
using Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
    /// <summary>
    /// The calibration of one plug, as the device keeps it (ReadTransducerData2 / WriteTransducerCalibrationData).
    /// Bytes:
    ///   0       HardwareTransducerType
    ///   1       flags: bit 0 ExtendedRange, bit 1 CustomMaxActive
    ///   2       FreeFieldConfiguration
    ///   3..18   SerialNumberLeft, 16 ASCII characters padded with NUL
    ///   19..34  SerialNumberRight, the same
    ///   35..    HlToSplLevels, MaxLevels, then TheoreticalMaxLevels channel 0 and channel 1, each
    ///           as CalibrationLevels writes it (levels in tenths of a dB).
    /// No bytes (a plug the device holds nothing for) give an empty calibration.
    /// </summary>
    internal class TransducerInfo
    {
        private const int SerialLength = 16;

        public HardwareTransducerType HardwareTransducerType { get; private set; }
        public bool ExtendedRange { get; set; }
        public bool CustomMaxActive { get; set; }
        public FreeFieldConfiguration FreeFieldConfiguration { get; set; }
        public string SerialNumberLeft { get; private set; } = "";
        public string SerialNumberRight { get; private set; } = "";

        /// <summary>dB SPL at 0 dB HL.</summary>
        public CalibrationLevels HlToSplLevels { get; private set; } = new CalibrationLevels();

        /// <summary>The highest level, dB HL.</summary>
        public CalibrationLevels MaxLevels { get; private set; } = new CalibrationLevels();

        /// <summary>The level (dB SPL) the plug's outputs give at full scale.</summary>
        public CalibrationValues TheoreticalMaxLevels { get; private set; } = new CalibrationValues();

        public static TransducerInfo Create(byte[] data)
        {
            var info = new TransducerInfo();
            if (data == null || data.Length == 0)
                return info;
            info.HardwareTransducerType = (HardwareTransducerType)data[0];
            info.ExtendedRange = (data[1] & 1) != 0;
            info.CustomMaxActive = (data[1] & 2) != 0;
            info.FreeFieldConfiguration = (FreeFieldConfiguration)data[2];
            info.SerialNumberLeft = Encoding.ASCII.GetString(data, 3, SerialLength).TrimEnd('\0');
            info.SerialNumberRight = Encoding.ASCII.GetString(data, 3 + SerialLength, SerialLength).TrimEnd('\0');
            var offset = 3 + 2 * SerialLength;
            info.HlToSplLevels.Read(data, ref offset);
            info.MaxLevels.Read(data, ref offset);
            info.TheoreticalMaxLevels.Read(data, ref offset);
            return info;
        }

        public IEnumerable<byte> WriteStructure()
        {
            var bytes = new List<byte>
            {
                (byte)HardwareTransducerType,
                (byte)((ExtendedRange ? 1 : 0) | (CustomMaxActive ? 2 : 0)),
                (byte)FreeFieldConfiguration
            };
            bytes.AddRange(Encoding.ASCII.GetBytes(SerialNumberLeft.PadRight(SerialLength, '\0').Substring(0, SerialLength)));
            bytes.AddRange(Encoding.ASCII.GetBytes(SerialNumberRight.PadRight(SerialLength, '\0').Substring(0, SerialLength)));
            HlToSplLevels.Write(bytes);
            MaxLevels.Write(bytes);
            TheoreticalMaxLevels.Write(bytes);
            return bytes;
        }

        public TransducerInfo Clone()
        {
            return Create(WriteStructure().ToArray());
        }

        /// <summary>
        /// Empties the calibration: no transducer, no serials, no levels.
        /// </summary>
        public void Clear()
        {
            HardwareTransducerType = HardwareTransducerType.None;
            ExtendedRange = false;
            CustomMaxActive = false;
            FreeFieldConfiguration = default(FreeFieldConfiguration);
            SerialNumberLeft = SerialNumberRight = "";
            HlToSplLevels = new CalibrationLevels();
            MaxLevels = new CalibrationLevels();
            TheoreticalMaxLevels = new CalibrationValues();
        }

        /// <summary>
        /// Sets the device's code of the transducer type (a type the device has no code for counts
        /// as none). True when the type changed, so that the plug takes the type's default
        /// calibration.
        /// </summary>
        public bool SetTransducerType(TransducerType transducerType)
        {
            if (!CalibrationSetup.TransducerTypeConverter.TryConvert(transducerType, out var hardwareType))
                hardwareType = HardwareTransducerType.None;
            var changed = hardwareType != HardwareTransducerType;
            HardwareTransducerType = hardwareType;
            return changed;
        }

        public void SetSerialNumber(OutputTransducer outputTransducer, string serialNumber)
        {
            if (AudiometerStandard.IsLeftSide(outputTransducer) == true)
                SerialNumberLeft = serialNumber ?? "";
            else
                SerialNumberRight = serialNumber ?? "";
        }

        /// <summary>
        /// The highest level in dB SPL: the HL-to-SPL level plus the maximum, which the plug holds 20 dB lower
        /// (CalibrationSetup.SetValues).
        /// </summary>
        public double GetSplMax(SignalType signalType, int frequency, FilterType filterType)
        {
            return HlToSplLevels.GetLevel(signalType, frequency, filterType) + MaxLevels.GetLevel(signalType, frequency, filterType) + 20;
        }
    }
}
