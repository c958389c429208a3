// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the calibration the unit keeps per plug, as the PC
// writes it (WriteTransducerCalibrationData) and reads it back (ReadTransducerData2). A plug starts with the hex
// data of "Calibration<plug>=" in the data file, or with none (an uncalibrated plug answers an empty block).
using System.Collections.Generic;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadTransducerData2 = 0x400D, WriteTransducerCalibrationData = 0x800D;

        /// <summary>The calibration data of each plug (by the plug's code).</summary>
        public Dictionary<short, byte[]> Calibration { get; } = new Dictionary<short, byte[]>();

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
            Calibration[parameters.ReadInt16()] = data;
            parameters.Clear();
        }
    }
}
