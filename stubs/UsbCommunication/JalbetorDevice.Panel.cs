// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the front panel: the display, the LEDs, the keys
// and the patient response button. The PC reads the display, sets the LEDs and presses keys; what happens on the
// unit itself (PressKey, SetLed, PatientButton) is sent to the PC as events.
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadDisplayDump = 0x4006, SetLeds = 1024, PutCommand = 1283,
            KeyboardEvent = 0x2501, PatientResponseEvent = 0x2505, LedStatusEvent = 0x2514;
        private const short KeyDown = 0x1000, KeyUp = 0x1001;
        private const int LedCount = 16;

        private byte[] display;

        /// <summary>The state of each LED: 0 off, 1 and 2 on (in two colours), 3 unknown.</summary>
        public byte[] Leds { get; } = new byte[LedCount];

        /// <summary>The key functions the PC pressed, in order: the function code and, for a key down or up
        /// (0x1000, 0x1001), the key code.</summary>
        public List<Tuple<ushort, int>> KeyFunctions { get; } = new List<Tuple<ushort, int>>();

        [Load]
        private void LoadPanel()
        {
            display = Value("Display") == null ? new byte[0] : File("Display");
            var ledStatus = uint.Parse(Value("Leds", "0"));
            for (int i = 0; i < LedCount; i++)
                Leds[i] = (byte)((ledStatus >> (2 * i)) & 3);
        }

        /// <summary>The display as a BMP file.</summary>
        [Command(ReadDisplayDump)]
        private byte[] OnReadDisplayDump(ref Parameters parameters)
        {
            parameters.Clear();
            return display;
        }

        [Command(SetLeds)]
        private void OnSetLeds(ref Parameters parameters, byte[] data)
        {
            var states = parameters.Parameters8;
            parameters.Clear();
            ChangeLeds(states.Take(LedCount).Select((state, index) => Tuple.Create(index, state)).ToArray());
        }

        /// <summary>A key (0x1000 down, 0x1001 up, then the key code as Int32) or a key function with a 16-bit
        /// argument.</summary>
        [Command(PutCommand)]
        private void OnPutCommand(ref Parameters parameters, byte[] data)
        {
            var function = parameters.ReadUInt16();
            KeyFunctions.Add(Tuple.Create(function, function == KeyDown || function == KeyUp ? parameters.ReadInt32() : (int)parameters.ReadUInt16()));
            parameters.Clear();
        }

        /// <summary>The unit's display shows another picture (a BMP file).</summary>
        public void ShowDisplay(byte[] bmp) => display = bmp;

        /// <summary>An LED of the unit changes.</summary>
        public void SetLed(int index, byte state) => ChangeLeds(Tuple.Create(index, state));

        /// <summary>Sets LEDs (index, state); when one changed the unit reports all of them (2 bits each).</summary>
        private void ChangeLeds(params Tuple<int, byte>[] states)
        {
            var changed = states.Where(state => Leds[state.Item1] != state.Item2).ToList();
            if (changed.Count == 0)
                return;
            changed.ForEach(state => Leds[state.Item1] = state.Item2);
            uint status = 0;
            for (int i = 0; i < LedCount; i++)
                status |= (uint)Leds[i] << (2 * i);
            var parameters = new Parameters();
            parameters.Write(status);
            SendEvent(LedStatusEvent, parameters);
        }

        /// <summary>A key function happens on the unit: the function code (keys down or up, a dial step, the tone
        /// switch) and the keys it concerns, one bit each.</summary>
        public void PressKey(ushort function, ulong keys)
        {
            var parameters = new Parameters();
            parameters.Write(function);
            parameters.Write(BitConverter.GetBytes(keys));
            SendEvent(KeyboardEvent, parameters);
        }

        /// <summary>The patient presses (true) or releases the response button.</summary>
        public void PatientButton(bool pressed)
        {
            var parameters = new Parameters();
            parameters.Write(pressed ? (byte)1 : (byte)0);
            SendEvent(PatientResponseEvent, parameters);
        }
    }
}
