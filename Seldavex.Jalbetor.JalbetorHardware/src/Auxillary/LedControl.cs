/*
 * Holds one state byte per device LED and sends the whole array with SetLeds. It sends only while
 * PcControlMode is PcOverRide, and resends on each new connection. Groups, intensity, flash rate
 * and Clear are unsupported, and only single diodes with on or off states are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// <see cref="ILedControl"/>
    /// </summary>
    internal class LedControl : ILedControl
    {
        readonly CommunicationHelper communicationHelper;
        readonly JalbetorPcControlMode pcControlMode;
        /// <summary>
        /// Each entry is 0 for off, 1 for on with color code 100, or 2 for on with any other color
        /// code.
        /// </summary>
        readonly byte[] ledStates;

        LedControl(CommunicationHelper communicationHelper, JalbetorPcControlMode pcControlMode, int numberOfLeds)
        {
            this.communicationHelper = communicationHelper;
            this.pcControlMode = pcControlMode;
            ledStates = new byte[numberOfLeds];
            communicationHelper.ConnectionEstablished += SetLedStates;
        }

        /// <summary>
        /// Returns null when the hardware reports no LEDs, so callers must handle a missing
        /// control.
        /// </summary>
        public static ILedControl Create(CommunicationHelper communicationHelper, JalbetorPcControlMode pcControlMode, HardwareFeatures hardwareFeatures)
        {
            var numberOfLeds = hardwareFeatures.NumberOfLeds;
            if (numberOfLeds != 0)
                return new LedControl(communicationHelper, pcControlMode, numberOfLeds);

            return null;
        }

        public int GroupCount
        {
            get { return 0; }
        }

        public ILedGroup this[int index]
        {
            get { throw new NotSupportedException(); }
        }

        public int SingleDiodeCount
        {
            get { return ledStates.Length; }
        }

        public IEnumerable<int> SingleDiodeIndexes
        {
            get { return Enumerable.Range(0, SingleDiodeCount); }
        }

        public IEnumerable<int> ColoredDiodeIndexes
        {
            get { yield break; }
        }

        public void SetSingleDiode(int index, LedState value)
        {
            // Passing color code 0 means an On request stores 2.
            SetSingleColoredDiode(index, value, 0);
        }

        public void SetSingleColoredDiode(int index, LedState value, int colorCode)
        {
            if (index < 0 || index > ledStates.Length - 1)
                throw new ArgumentOutOfRangeException("index");

            if (value == LedState.Flashing)
                throw new ArgumentException("Ledstate can't be flashing");

            // For example, On with colorCode 100 gives 1, On with 0 gives 2, and Off gives 0
            // whatever the color.
            var newState = value == LedState.On ? (colorCode == 100 ? 1 : 2) : 0;

            // An unchanged state sends nothing.
            if (ledStates[index] == newState)
                return;

            ledStates[index] = (byte)(newState);

            SetLedStates();

        }

        public short Intensity
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public short FlashRate
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }


        public IEnumerable<int> SupportedColors
        {
            get { yield return 0; }
        }

        void SetLedStates()
        {
            // Outside PC override, changes stay local and are sent only when a later connection or
            // change occurs in override mode.
            if (pcControlMode.PcControlMode != PcControlMode.PcOverRide)
                return;

            communicationHelper.SendCommand(Command.SetLeds, ledStates);
        }
    }
}
