// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the clients (patients) and their test records.
// The AD528 keeps each client in its file system: CLIENTS\<number, 8 digits>\CLIENT.TXT (UTF-16 lines: unique id,
// first name, last name, id) and one record per session, <number, 8 digits>.DAT, in the layout of its firmware's
// client record (version 1: 4112 bytes; version 3, with word sets: 55284 bytes). The Pilot and MA33 hold one
// current client record (194 bytes). A record starts as 127 everywhere (the units' mark for no point), but with
// no ABLB points stored. The unit sends DataStored when it stores test data.
//
// Data file: "Client<n>=unique id;first name;last name;id", "Client<n>.Session<m>=record version;date time" and
// "Client<n>.Session<m>.<test>=values" (AD528); "Current=record version;date time" and "Current.<AC|FF>=values"
// (Pilot, MA33). Values: groups split by ';', items by spaces, one item per frequency of 125, 250, 500, 750, 1000,
// 1500, 2000, 3000, 4000, 6000 and 8000 Hz, "-" for none:
//   Tone.<curve>, HughsonWestlake.<curve>, Bekesy.<curve>, AC, FF: transducer signal masking-signal presentation
//       (device codes); right ear; left ear. A level "L", masked "L/M" (masking level M), no response "L!".
//   Weber: signal; "level:response" (response code). Sisi.PhoneRight, Sisi.PhoneLeft: "presentations:responses".
//   Ablb.<Phone|Insert|FreeField>: transducer; "left/right,left/right,..." (the balanced pairs).
//   Speech.<Phone|Insert|Bone|FreeField|FreeFieldAided>.<RightEar|LeftEar>, Speech.FreeFieldBinaural,
//       Speech.FreeFieldAidedBinaural (version 3): signal signal-2 transducer transducer-2; the points of the word
//       recognition curves WR1; WR2; WR3; the six single points WR1 WR2 WR3 MCL UCL SRT. A point
//       "percent@intensity[/channel-2 intensity][#word set][:attribute]".
//   Speech.WordSet<k> (version 3): CD; track; "word/phonemes/phonemes correct" ...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReloadClients = 1290, DeleteClient = 2320, ReadClientData = 0x4500, DataStoredEvent = 0x2508;
        private const string ClientsFolder = "CLIENTS";
        private const int PilotRecordLength = 194;

        // Offsets in the AD528 record (the same in versions 1 and 3 up to the speech block).
        private static readonly string[] ToneCurves = { "PhoneHl", "PhoneMcl", "PhoneUcl", "InsertHl", "InsertMcl", "InsertUcl", "BoneHl",
            "BoneForeheadHl", "FreeFieldHl", "FreeFieldMcl", "FreeFieldUcl", "FreeFieldHlAided", "FreeFieldMclAided", "FreeFieldUclAided" };
        private static readonly Dictionary<string, int> ThresholdSets = ToneCurves.Select((curve, i) => ("Tone." + curve, 8 + 64 * i))
            .Concat(new[] { ("HughsonWestlake.PhoneHl", 1132), ("HughsonWestlake.InsertHl", 1196), ("Bekesy.PhoneHlContinuous", 1260),
                ("Bekesy.PhoneHlPulse", 1324), ("Bekesy.InsertHlContinuous", 1388), ("Bekesy.InsertHlPulse", 1452), ("AC", 8), ("FF", 72) })
            .ToDictionary(set => set.Item1, set => set.Item2);
        private static readonly Dictionary<int, int> RecordLengths = new Dictionary<int, int> { [1] = 4112, [3] = 55284 };
        private const int WeberOffset = 1108, SisiOffset = 1516, AblbOffset = 1560, AblbSize = 232;
        // Version 3: twelve ear results of 190 bytes, then 4 bytes, then thirty word sets of 1402 bytes.
        private static readonly string[] SpeechResults = { "Phone.RightEar", "Phone.LeftEar", "Insert.RightEar", "Insert.LeftEar",
            "Bone.RightEar", "Bone.LeftEar", "FreeField.RightEar", "FreeField.LeftEar", "FreeFieldAided.RightEar", "FreeFieldAided.LeftEar",
            "FreeFieldBinaural", "FreeFieldAidedBinaural" };
        private const int SpeechOffset = 2256, SpeechResultSize = 190, WordSetOffset = 4540, WordSetSize = 1402;

        private byte[] currentClient;

        /// <summary>The client folders the unit has read (at start and when the PC has it reload them).</summary>
        public List<string> Clients { get; private set; }

        [Load]
        private void LoadClients()
        {
            foreach (var client in Matches(@"^Client(\d+)$"))
                WriteFile($@"{ClientsFolder}\{int.Parse(client.Groups[1].Value):D8}\CLIENT.TXT",
                    Encoding.Unicode.GetBytes(string.Join("\r\n", Value(client.Value).Split(';'))));
            foreach (var session in Matches(@"^Client(\d+)\.Session(\d+)$"))
                WriteFile($@"{ClientsFolder}\{int.Parse(session.Groups[1].Value):D8}\{int.Parse(session.Groups[2].Value):D8}.DAT",
                    ClientRecord(Value(session.Value), Tests(session.Value)));
            currentClient = Value("Current") == null ? Record(PilotRecordLength, 1, null) : ClientRecord(Value("Current"), Tests("Current"), PilotRecordLength);
        }

        [Start]
        private void StartClients() => ReadClients();

        /// <summary>The user stores a session for the client at the unit (the test values as in the data file).</summary>
        public void StoreSession(int client, string session, IDictionary<string, string> tests)
        {
            var folder = $@"{ClientsFolder}\{client:D8}";
            WriteFile($@"{folder}\{files.Keys.Count(file => Parent(file) == folder && file.EndsWith(".DAT")) + 1:D8}.DAT", ClientRecord(session, tests));
            SendEvent(DataStoredEvent, new Parameters());
        }

        /// <summary>The user stores a test (AC or FF) for the current client at the unit (Pilot, MA33).</summary>
        public void StoreTest(string test, string values)
        {
            PutTest(currentClient, test, values);
            PutDate(currentClient, 4, Clock);
            SendEvent(DataStoredEvent, new Parameters());
        }

        [Command(ReloadClients, AD528)]
        private void OnReloadClients(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            ReadClients();
        }

        [Command(ReadClientData, Pilot, MA33)]
        private byte[] OnReadClientData(ref Parameters parameters)
        {
            parameters.Clear();
            return currentClient.ToArray();
        }

        /// <summary>Deletes the current client (id 0).</summary>
        [Command(DeleteClient, Pilot, MA33)]
        private void OnDeleteCurrentClient(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            currentClient = Record(PilotRecordLength, 1, null);
        }

        private void ReadClients() => Clients = folders.Where(folder => Parent(folder) == ClientsFolder).Select(Name).OrderBy(name => name).ToList();

        private IEnumerable<Match> Matches(string pattern) =>
            values.Keys.Select(key => Regex.Match(key, pattern)).Where(match => match.Success).OrderBy(match => match.Value);

        private IDictionary<string, string> Tests(string prefix) =>
            values.Where(pair => pair.Key.StartsWith(prefix + ".")).ToDictionary(pair => pair.Key.Substring(prefix.Length + 1), pair => pair.Value);

        /// <summary>A record of the version and date ("version;yyyy-MM-dd HH:mm:ss") with the tests: the AD528's,
        /// or one of the length given (Pilot, MA33).</summary>
        private static byte[] ClientRecord(string session, IDictionary<string, string> tests, int? length = null)
        {
            var fields = session.Split(';');
            var version = int.Parse(fields[0]);
            var record = Record(length ?? RecordLengths[version], version, DateTime.Parse(fields[1], System.Globalization.CultureInfo.InvariantCulture));
            if (length == null)
                Array.Clear(record, AblbOffset, 3 * AblbSize);
            foreach (var test in tests)
                PutTest(record, test.Key, test.Value);
            return record;
        }

        /// <summary>Length, version, date and time (as firmware packs them, FAT style), then 127 everywhere.</summary>
        private static byte[] Record(int length, int version, DateTime? date)
        {
            var record = Enumerable.Repeat((byte)127, length).ToArray();
            Put16(record, 0, length);
            Put16(record, 2, version);
            if (date == null)
                Array.Clear(record, 4, 4);
            else
                PutDate(record, 4, date.Value);
            return record;
        }

        private static void PutTest(byte[] record, string test, string value)
        {
            if (test.StartsWith("Speech.WordSet"))
            {
                PutWordSet(record, WordSetOffset + WordSetSize * int.Parse(test.Substring(14)), value.Split(';'));
                return;
            }
            var groups = value.Split(';').Select(group => group.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            if (ThresholdSets.TryGetValue(test, out var offset))
                PutThresholds(record, offset, groups);
            else if (test == "Weber")
                PutItems(record, WeberOffset, groups[0], groups[1], 0, 1, (at, item) => record[at + 11] = byte.Parse(item[1]));
            else if (test.StartsWith("Sisi."))
                PutItems(record, SisiOffset + 22 * Array.IndexOf(new[] { "PhoneRight", "PhoneLeft" }, test.Substring(5)), new string[0], groups[0], 0, 2,
                    (at, item) => record[at + 1] = byte.Parse(item[1]));
            else if (test.StartsWith("Ablb."))
                PutAblb(record, AblbOffset + AblbSize * Array.IndexOf(new[] { "Phone", "Insert", "FreeField" }, test.Substring(5)), groups);
            else if (test.StartsWith("Speech.") && Array.IndexOf(SpeechResults, test.Substring(7)) >= 0)
                PutSpeech(record, SpeechOffset + SpeechResultSize * Array.IndexOf(SpeechResults, test.Substring(7)), groups);
            else
                throw new ArgumentException("No test " + test + " in a client record.");
        }

        /// <summary>A curve set: its 4 codes, then per ear (right, left) 11 levels, 11 masking levels and the masked
        /// and no-response bits (UInt32, bit i for frequency i).</summary>
        private static void PutThresholds(byte[] record, int offset, string[][] groups)
        {
            PutCodes(record, offset, groups[0]);
            for (int ear = 0; ear < 2; ear++)
            {
                uint masked = 0, noResponse = 0;
                PutItems(record, offset + 4 + 30 * ear, new string[0], groups[1 + ear].Select(item => item.TrimEnd('!')).ToArray(), 0, 1, (at, item) =>
                {
                    if (item.Length > 1)
                    {
                        record[at + 11] = (byte)sbyte.Parse(item[1]);
                        masked |= 1u << (at - offset - 4 - 30 * ear);
                    }
                });
                for (int i = 0; i < groups[1 + ear].Length; i++)
                    if (groups[1 + ear][i].EndsWith("!"))
                        noResponse |= 1u << i;
                Put32(record, offset + 26 + 30 * ear, masked);
                Put32(record, offset + 30 + 30 * ear, noResponse);
            }
        }

        /// <summary>Codes at offset, then from offset + codes one entry of size per item other than "-": its first
        /// value (split by '/' or ':'), and what put adds (at the entry's offset).</summary>
        private static void PutItems(byte[] record, int offset, string[] codes, string[] items, int first, int size, Action<int, string[]> put)
        {
            PutCodes(record, offset, codes);
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i] == "-")
                    continue;
                var at = offset + codes.Length + first + size * i;
                var item = items[i].Split('/', ':');
                record[at] = (byte)sbyte.Parse(item[0]);
                put(at, item);
            }
        }

        /// <summary>The transducer, then per frequency 10 left levels, 10 right levels and the count stored.</summary>
        private static void PutAblb(byte[] record, int offset, string[][] groups)
        {
            PutCodes(record, offset, groups[0]);
            for (int i = 0; i < groups[1].Length; i++)
            {
                var pairs = groups[1][i] == "-" ? new string[0] : groups[1][i].Split(',');
                for (int j = 0; j < pairs.Length; j++)
                {
                    var pair = pairs[j].Split('/');
                    record[offset + 1 + 21 * i + j] = (byte)sbyte.Parse(pair[0]);
                    record[offset + 11 + 21 * i + j] = (byte)sbyte.Parse(pair[1]);
                }
                record[offset + 21 + 21 * i] = (byte)pairs.Length;
            }
        }

        /// <summary>The 4 codes, three curves of 10 points (5 bytes each) with their count (UInt16), six points.</summary>
        private static void PutSpeech(byte[] record, int offset, string[][] groups)
        {
            PutCodes(record, offset, groups[0]);
            for (int curve = 0; curve < 3; curve++)
            {
                for (int i = 0; i < groups[1 + curve].Length; i++)
                    PutSpeechPoint(record, offset + 4 + 52 * curve + 5 * i, groups[1 + curve][i]);
                Put16(record, offset + 54 + 52 * curve, groups[1 + curve].Length);
            }
            for (int i = 0; i < groups[4].Length; i++)
                PutSpeechPoint(record, offset + 160 + 5 * i, groups[4][i]);
        }

        /// <summary>Percent, intensity, channel-2 intensity (127: none), attribute (0), word set (-1: none).</summary>
        private static void PutSpeechPoint(byte[] record, int at, string item)
        {
            var point = Regex.Match(item, @"^(\d+)@(-?\d+)(?:/(-?\d+))?(?:#(\d+))?(?::(\d+))?$");
            if (!point.Success)
                return;
            string Part(int group, string none) => point.Groups[group].Success ? point.Groups[group].Value : none;
            new[] { Part(1, ""), Part(2, ""), Part(3, "127"), Part(5, "0"), Part(4, "-1") }.Select(sbyte.Parse).Select(value => (byte)value)
                .ToArray().CopyTo(record, at);
        }

        /// <summary>The word count, a byte, the CD and track names (50 UTF-16 characters each), then per word its
        /// text (11 UTF-16 characters), phonemes and phonemes correct.</summary>
        private static void PutWordSet(byte[] record, int offset, string[] fields)
        {
            var words = fields[2].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(word => word.Split('/')).ToArray();
            record[offset] = (byte)words.Length;
            PutText(record, offset + 2, fields[0].Trim(), 50);
            PutText(record, offset + 102, fields[1].Trim(), 50);
            for (int i = 0; i < words.Length; i++)
            {
                PutText(record, offset + 202 + 24 * i, words[i][0], 11);
                record[offset + 224 + 24 * i] = byte.Parse(words[i][1]);
                record[offset + 225 + 24 * i] = byte.Parse(words[i][2]);
            }
        }

        private static void PutCodes(byte[] record, int offset, string[] codes) => codes.Select(byte.Parse).ToArray().CopyTo(record, offset);

        private static void PutText(byte[] record, int offset, string text, int length) =>
            Encoding.Unicode.GetBytes(text.PadRight(length, '\0')).CopyTo(record, offset);

        /// <summary>Date and time as firmware packs them: (year - 1980) &lt;&lt; 9 | month &lt;&lt; 5 | day, hour &lt;&lt; 11 |
        /// minute &lt;&lt; 5 | second / 2.</summary>
        private static void PutDate(byte[] record, int offset, DateTime date)
        {
            Put16(record, offset, (date.Year - 1980) << 9 | date.Month << 5 | date.Day);
            Put16(record, offset + 2, date.Hour << 11 | date.Minute << 5 | date.Second / 2);
        }

        private static void Put16(byte[] record, int offset, int value) => BitConverter.GetBytes((ushort)value).CopyTo(record, offset);

        private static void Put32(byte[] record, int offset, uint value) => BitConverter.GetBytes(value).CopyTo(record, offset);
    }
}
