/*
 * Keeps the calibration levels of one plug in two CalibrationLevels, one per channel, and picks
 * the channel from the output transducer. Getting or setting by transducer goes through
 * GetChannel. SetLevel by channel first turns the frequency into an index with
 * Converter.GetFrequencyIndex. Write and Read handle channel 0 and then channel 1 in one byte
 * sequence, so the two methods must keep the same order to match.
 */
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// Levels per channel of a plug: channel 0 for the left (or only) output, channel 1 for the
    /// right one (right phone or insert, second free field speaker). Frequencies in Hz.
    /// </summary>
    internal class CalibrationValues
    {
        private readonly CalibrationLevels[] channels = { new CalibrationLevels(), new CalibrationLevels() };

        public double GetLevel(OutputTransducer outputTransducer, SignalType signalType, int frequency, FilterType filterType)
        {
            return channels[GetChannel(outputTransducer)].GetLevel(signalType, frequency, filterType);
        }

        public void SetLevel(OutputTransducer outputTransducer, SignalType signalType, int frequency, FilterType filterType, double level)
        {
            SetLevel(GetChannel(outputTransducer), signalType, frequency, filterType, level);
        }

        /// <summary>
        /// channel must be 0 or 1. Any other value throws IndexOutOfRangeException from the array.
        /// </summary>
        public void SetLevel(int channel, SignalType signalType, int frequency, FilterType filterType, double level)
        {
            channels[channel].SetLevel(signalType, Converter.GetFrequencyIndex(frequency), level, filterType);
        }

        internal void Write(List<byte> bytes)
        {
            channels[0].Write(bytes);
            channels[1].Write(bytes);
        }

        internal void Read(byte[] bytes, ref int offset)
        {
            channels[0].Read(bytes, ref offset);
            channels[1].Read(bytes, ref offset);
        }

        /// <summary>
        /// Right phone, right insert and external free field go to channel 1. Every other
        /// transducer, including any not listed, goes to channel 0.
        /// </summary>
        private static int GetChannel(OutputTransducer outputTransducer)
        {
            switch (outputTransducer)
            {
                case OutputTransducer.PhoneRight:
                case OutputTransducer.InsertRight:
                case OutputTransducer.FreeFieldExternal:
                    return 1;
                default:
                    return 0;
            }
        }
    }
}
