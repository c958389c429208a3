// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the unit's measuring inputs. While the PC has the
// meters on (SetVuMeter: 1 VU meter, 2 octave bands), the unit reports every 50 ms the talkback microphone's VU level
// (VuMeter: the sound there less the input's damping) and the octave bands of the selected input (OctaveBandMeasured:
// 125 Hz .. 16 kHz, tenths of a dB): the sound at the microphones ("Sound=" in the data file, dB SPL) plus the input's
// calibration (tenths of a dB per input code, "InputCalibration="), 20 dB less with the input's pad on. Input code 0
// is the room microphone. On the RA360 codes 1549 and 1550 set an input's calibration and start the daily biological
// check: the unit plays a tone at each frequency to each ear, reporting the tone (UpdateAnalog), the bands measured
// with it and, at the end, the result (DailyBiological).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort SetVuMeter = 1288, SetMeasureInput = 778, GetInputCalibration = 2061, SetInputCalibration = 1549,
            CalibrateBiological = 1550, VuMeterEvent = 0x2513, OctaveBandEvent = 0x2509,
            DailyBiologicalEvent = 0x250D;
        private const double BiologicalToneLevel = 60;
        private static readonly int[] BiologicalFrequencyIndexes = { 1, 2, 4, 6, 8, 10 };
        private static readonly int[] BiologicalBands = { 1, 2, 3, 4, 5, 6 };
        private Timer meterTimer;
        private volatile bool biologicalCheck;

        /// <summary>The sound at the unit's microphones, dB SPL per octave band (125 Hz .. 16 kHz).</summary>
        public double[] Sound { get; private set; }

        /// <summary>The sound at the talkback microphone, dB.</summary>
        public double TalkbackMicrophone { get; set; }

        /// <summary>The calibration of each input (by its code), tenths of a dB.</summary>
        public Dictionary<ushort, short> InputCalibration { get; } = new Dictionary<ushort, short>();

        /// <summary>The meters the PC switched on: 1 VU meter, 2 octave bands.</summary>
        public byte MeterMode { get; private set; }

        public ushort MeasureInput { get; private set; }

        /// <summary>Whether the selected input's 20 dB pad is on.</summary>
        public bool Pad { get; private set; }

        [Load]
        private void LoadMicrophones()
        {
            Sound = Value("Sound", "0,0,0,0,0,0,0,0").Split(',').Select(s => double.Parse(s, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            var calibration = Value("InputCalibration", "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < calibration.Length; i++)
                InputCalibration[(ushort)i] = short.Parse(calibration[i]);
        }

        [Start]
        private void StartMicrophones()
        {
            SwitchMeters(0);
            MeasureInput = 0;
            Pad = false;
            biologicalCheck = false;
        }

        [Command(SetVuMeter)]
        private void OnSetVuMeter(ref Parameters parameters, byte[] data)
        {
            SwitchMeters(parameters.ReadByte());
            parameters.Clear();
        }

        /// <summary>The input code, then (when given) whether its pad is on.</summary>
        [Command(SetMeasureInput)]
        private void OnSetMeasureInput(ref Parameters parameters, byte[] data)
        {
            MeasureInput = parameters.ReadUInt16();
            Pad = parameters.Parameters8.Length > 2 && parameters.ReadBoolean();
            parameters.Clear();
        }

        [Command(GetInputCalibration)]
        private void OnGetInputCalibration(ref Parameters parameters, byte[] data)
        {
            var input = parameters.ReadUInt16();
            parameters.Clear();
            parameters.Write(InputCalibration.TryGetValue(input, out var value) ? value : (short)0);
        }

        [Command(SetInputCalibration, RA360)]
        private void OnSetInputCalibration(ref Parameters parameters, byte[] data)
        {
            InputCalibration[parameters.ReadUInt16()] = parameters.ReadInt16();
            parameters.Clear();
        }

        [Command(CalibrateBiological, RA360)]
        private void OnCalibrateBiological(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            biologicalCheck = true;
            new Thread(RunBiologicalCheck) { IsBackground = true }.Start();
        }

        private void SwitchMeters(byte mode)
        {
            MeterMode = mode;
            meterTimer?.Dispose();
            meterTimer = mode == 0 ? null : new Timer(state => SendMeters(), null, 50, 50);
        }

        private void SendMeters()
        {
            if ((MeterMode & 1) != 0)
            {
                var vu = new Parameters();
                var damping = (95 - (InputGains.TryGetValue(1, out var gain) ? gain : 0)) / 2.0;
                vu.Write((float)Math.Max(0, Math.Min(100, TalkbackMicrophone - damping)));
                SendEvent(VuMeterEvent, vu);
            }
            if ((MeterMode & 2) != 0 && !biologicalCheck)
                SendBands(Sound);
        }

        /// <summary>The selected input's reading of each band.</summary>
        private void SendBands(double[] sound)
        {
            var correction = (InputCalibration.TryGetValue(MeasureInput, out var calibration) ? calibration / 10.0 : 0) - (Pad ? 20 : 0);
            var bands = new Parameters();
            foreach (var level in sound)
                bands.Write((short)Math.Round(10 * (level + correction)));
            SendEvent(OctaveBandEvent, bands);
        }

        /// <summary>Left ear then right: each tone, then the bands measured with it; then no tone and the end (the
        /// ear sensor found).</summary>
        private void RunBiologicalCheck()
        {
            SendEvent(DailyBiologicalEvent, Bytes(1, 0));
            foreach (var ear in new byte[] { 0, 1 })
                for (int i = 0; i < BiologicalFrequencyIndexes.Length; i++)
                {
                    Thread.Sleep(10);
                    SendEvent(UpdateAnalogEvent, Bytes(0, 0, 0, 0, 0, 0, BiologicalFrequencyIndexes[i], 0, ear));
                    SendBands(Sound.Select((level, band) => band == BiologicalBands[i] ? BiologicalToneLevel : level).ToArray());
                }
            SendEvent(UpdateAnalogEvent, Bytes(0, 0, 0, 0, 0, 0, 0, 0, 0));
            biologicalCheck = false;
            SendEvent(DailyBiologicalEvent, Bytes(0, 1));
        }

        private static Parameters Bytes(params int[] values)
        {
            var parameters = new Parameters();
            parameters.Write(values.Select(v => (byte)v).ToArray());
            return parameters;
        }
    }
}
