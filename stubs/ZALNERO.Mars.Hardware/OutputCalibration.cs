// Part of the ZALNERO.Mars.Hardware stand-in: the AD226's output DAC calibration. While it runs, the selected channel's
// DAC puts out offset + level / 60 * gain * 1575 (the DAC span of 60 dB at gain 1); Stop stores offset and gain of
// both channels with the other calibration values.
using System;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;

namespace ZALNERO.Mars.Hardware
{
    class OutputCalibration : IOutputCalibration
    {
        const float DacPer60Db = 1575f;
        readonly MarsHardware device;
        readonly short[] offsets = new short[2];
        readonly float[] gains = new float[2];
        int channel, level;

        public OutputCalibration(MarsHardware device)
        {
            this.device = device;
        }

        public int ChannelCount => offsets.Length;

        // The AD226 has no distortion setting and reports no limits.
        public short Thd { get; set; }
        public System.Collections.Generic.IEnumerable<short> OffsetLimits => null;
        public System.Collections.Generic.IEnumerable<short> ThdLimits => null;
        public System.Collections.Generic.IEnumerable<float> GainLimits => null;
        public bool GetFeatureSupported(string name) => false;
        public bool Running { get; private set; }

        public int Channel
        {
            get => channel;
            set { channel = value; UpdateDac(); }
        }

        public int Level
        {
            get => level;
            set { level = value; UpdateDac(); }
        }

        public short Offset
        {
            get => offsets[channel];
            set { offsets[channel] = value; UpdateDac(); }
        }

        public float Gain
        {
            get => gains[channel];
            set { gains[channel] = value; UpdateDac(); }
        }

        public void Start()
        {
            for (int i = 0; i < ChannelCount; i++)
            {
                offsets[i] = device.GetValue(ImportExportOption.None, "Output" + i + ".Offset", (short)3800);
                gains[i] = device.GetValue(ImportExportOption.None, "Output" + i + ".Gain", 1f);
            }
            Running = true;
            UpdateDac();
        }

        public void Stop()
        {
            if (!Running)
            {
                return;
            }
            Running = false;
            for (int i = 0; i < ChannelCount; i++)
            {
                device.SetValue(ImportExportOption.None, "Output" + i + ".Offset", offsets[i]);
                device.SetValue(ImportExportOption.None, "Output" + i + ".Gain", gains[i]);
            }
        }

        void UpdateDac()
        {
            if (Running)
            {
                device.OutputDac[channel] = Convert.ToInt16(offsets[channel] + level / 60.0 * gains[channel] * DacPer60Db);
            }
        }
    }
}
