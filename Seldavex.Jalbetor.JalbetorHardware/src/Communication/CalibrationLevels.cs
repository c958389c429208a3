using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    /// <summary>
    /// One level (dB, kept in tenths as the device keeps it) per signal, filter and frequency index
    /// of Converter. A level never set reads 0.
    /// Bytes: a count byte N, then N rows of signal (byte), filter (byte) and one Int16 per
    /// frequency index (19).
    /// </summary>
    internal class CalibrationLevels : ICalibrationStructure
    {
        internal const int FrequencyCount = 19;
        private readonly SortedDictionary<(SignalType, FilterType), short[]> rows = new SortedDictionary<(SignalType, FilterType), short[]>();

        /// <summary>
        /// The row of the signal and filter, one level per frequency index (made when missing).
        /// </summary>
        public short[] GetPointer(SignalType signalType, FilterType filterType)
        {
            if (!rows.TryGetValue((signalType, filterType), out var row))
                rows[(signalType, filterType)] = row = new short[FrequencyCount];
            return row;
        }

        public double GetLevel(SignalType signalType, int frequency, FilterType filterType)
        {
            return rows.TryGetValue((signalType, filterType), out var row) ? row[Converter.GetFrequencyIndex(frequency)] / Constants.LevelScale : 0;
        }

        public void SetLevel(SignalType signalType, int frequencyIndex, double level, FilterType filterType)
        {
            GetPointer(signalType, filterType)[frequencyIndex] = (short)Math.Round(level * Constants.LevelScale);
        }

        internal void Write(List<byte> bytes)
        {
            bytes.Add((byte)rows.Count);
            foreach (var row in rows)
            {
                bytes.Add((byte)row.Key.Item1);
                bytes.Add((byte)row.Key.Item2);
                bytes.AddRange(row.Value.SelectMany(BitConverter.GetBytes));
            }
        }

        internal void Read(byte[] bytes, ref int offset)
        {
            rows.Clear();
            int count = bytes[offset++];
            for (int i = 0; i < count; i++)
            {
                var row = GetPointer((SignalType)bytes[offset], (FilterType)bytes[offset + 1]);
                offset += 2;
                for (int f = 0; f < FrequencyCount; f++, offset += 2)
                    row[f] = BitConverter.ToInt16(bytes, offset);
            }
        }
    }
}
