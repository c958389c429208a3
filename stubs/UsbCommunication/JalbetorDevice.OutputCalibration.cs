// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the calibration of the two output channels' DACs.
// The unit keeps per channel the DAC level at 0 dB and at -60 dB ("DacLevels=" in the data file: channel 0 then
// channel 1); while the PC calibrates, the DACs put out the values it sets, and on leaving it stores the new levels.
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort EnterAttenuatorCalibration = 1536, SetAttenuatorDac = 1537, ExitStoreAttenutorDacLevels = 1538;

        /// <summary>Channel 0 at 0 dB and at -60 dB, then channel 1.</summary>
        public short[] DacLevels { get; private set; }

        /// <summary>The values the two DACs put out while the PC calibrates them; null otherwise.</summary>
        public short[] Dac { get; private set; }

        [Load]
        private void LoadDacLevels() => DacLevels = Value("DacLevels", "2000,425,2000,425").Split(',').Select(short.Parse).ToArray();

        [Start]
        private void StartDac() => Dac = null;

        [Command(EnterAttenuatorCalibration)]
        private void OnEnterAttenuatorCalibration(ref Parameters parameters, byte[] data)
        {
            CheckUnlocked();
            Dac = new[] { DacLevels[0], DacLevels[2] };
            parameters.Clear();
            parameters.Write(DacLevels);
        }

        [Command(SetAttenuatorDac)]
        private void OnSetAttenuatorDac(ref Parameters parameters, byte[] data)
        {
            Dac = new[] { parameters.ReadInt16(), parameters.ReadInt16() };
            parameters.Clear();
        }

        [Command(ExitStoreAttenutorDacLevels)]
        private void OnExitStoreAttenutorDacLevels(ref Parameters parameters, byte[] data)
        {
            var levels = new short[4];
            for (int i = 0; i < levels.Length; i++)
                levels[i] = parameters.ReadInt16();
            DacLevels = levels;
            Dac = null;
            parameters.Clear();
        }
    }
}
