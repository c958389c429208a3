// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the attenuator test: the two output channels (signal
// and frequency, then tone switch, pulse, output, level and calibration step), the talkback input's gain, and the
// monitor and talkback of each channel (the RA360 uses these codes for its microphones, JalbetorDevice.Microphones.cs).
// When a channel's tone switch changes, the unit reports its presentation (PresentationChanged).
using System.Collections.Generic;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort TestHardware = 1546, TestHardwareFrequency = 1547, SetInputGain = 1548, SetMonitor = 1549, SetTalkback = 1550,
            PresentationChangedEvent = 0x2503;

        /// <summary>An output channel as the PC set it last.</summary>
        public class OutputChannel
        {
            public short Signal, Output, Level;
            public ushort FrequencyIndex;
            public byte Tone, Pulse, CalibrationStep, Range;
        }

        /// <summary>Output channels 1 and 2.</summary>
        public OutputChannel[] Channels { get; } = { new OutputChannel(), new OutputChannel() };

        /// <summary>The gain (half dB) of each input channel (by its number).</summary>
        public Dictionary<short, short> InputGains { get; } = new Dictionary<short, short>();

        /// <summary>The monitor of each channel (by its number): source, on, level.</summary>
        public Dictionary<short, short[]> Monitor { get; } = new Dictionary<short, short[]>();

        /// <summary>The talkback of each channel (by its number): on, level.</summary>
        public Dictionary<short, short[]> Talkback { get; } = new Dictionary<short, short[]>();

        [Command(TestHardwareFrequency)]
        private void OnTestHardwareFrequency(ref Parameters parameters, byte[] data)
        {
            var channel = Channels[parameters.ReadInt16() - 1];
            channel.Signal = parameters.ReadInt16();
            channel.FrequencyIndex = parameters.ReadUInt16();
            parameters.Clear();
        }

        [Command(TestHardware)]
        private void OnTestHardware(ref Parameters parameters, byte[] data)
        {
            var channel = Channels[parameters.ReadInt16() - 1];
            var tone = parameters.ReadByte();
            channel.Pulse = parameters.ReadByte();
            channel.Output = parameters.ReadInt16();
            channel.Level = parameters.ReadInt16();
            channel.CalibrationStep = parameters.ReadByte();
            channel.Range = parameters.ReadByte();
            parameters.Clear();
            if (tone == channel.Tone)
                return;
            channel.Tone = tone;
            // Generator, microphone, vibrator, input switch, signal and lateralization choice, lateralization switch,
            // then channel 1 on, two bytes, channel 2 on.
            var presentation = new Parameters();
            presentation.Write(new byte[7]);
            presentation.Write(new[] { Channels[0].Tone, (byte)0, (byte)0, Channels[1].Tone });
            SendEvent(PresentationChangedEvent, presentation);
        }

        [Command(SetInputGain, AD528)]
        private void OnSetInputGain(ref Parameters parameters, byte[] data)
        {
            InputGains[parameters.ReadInt16()] = parameters.ReadInt16();
            parameters.Clear();
        }

        [Command(SetMonitor, AD528, MA33, Pilot)]
        private void OnSetMonitor(ref Parameters parameters, byte[] data)
        {
            Monitor[parameters.ReadInt16()] = new[] { parameters.ReadInt16(), parameters.ReadInt16(), parameters.ReadInt16() };
            parameters.Clear();
        }

        [Command(SetTalkback, AD528, MA33, Pilot)]
        private void OnSetTalkback(ref Parameters parameters, byte[] data)
        {
            Talkback[parameters.ReadInt16()] = new[] { parameters.ReadInt16(), parameters.ReadInt16() };
            parameters.Clear();
        }
    }
}
