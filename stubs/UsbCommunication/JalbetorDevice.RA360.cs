// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the RA360's setup and daily check records, as the
// data file gives them in hex ("Setup=", "DailyCheck="), and its test sessions, one client record each (87 bytes:
// date and time, subject and examiner ids, the unit's serial number, the thresholds of the right and left ear at
// 125 .. 8000 Hz (127: not tested), its slot). A unit without a daily check refuses to read one.
// Data file: "Session<slot>=yyyy-MM-dd HH:mm:ss;subject id;examiner id;right thresholds;left thresholds", each
// threshold list 11 items, "-" for none.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ReadSetup = 0x4600, ReadDailyCheck = 0x4700, GetMultipleClients = 0x4510;
        private const int SessionLength = 87;

        private readonly SortedDictionary<short, byte[]> sessions = new SortedDictionary<short, byte[]>();

        [Load]
        private void LoadSessions()
        {
            foreach (var session in Matches(@"^Session(\d+)$"))
            {
                var fields = Value(session.Value).Split(';');
                StoreSession(short.Parse(session.Groups[1].Value), DateTime.Parse(fields[0], CultureInfo.InvariantCulture),
                    ulong.Parse(fields[1]), ulong.Parse(fields[2]), fields[3], fields[4]);
            }
        }

        [Command(ReadSetup, RA360)]
        private byte[] OnReadSetup(ref Parameters parameters)
        {
            parameters.Clear();
            return Hex("Setup");
        }

        [Command(ReadDailyCheck, RA360)]
        private byte[] OnReadDailyCheck(ref Parameters parameters)
        {
            parameters.Clear();
            var dailyCheck = Hex("DailyCheck");
            if (dailyCheck.Length == 0)
                throw new CommandFailedException("The RA360 holds no daily check.");
            return dailyCheck;
        }

        /// <summary>Every session record, back to back, in slot order.</summary>
        [Command(GetMultipleClients, RA360)]
        private byte[] OnGetMultipleClients(ref Parameters parameters)
        {
            parameters.Clear();
            return sessions.Values.SelectMany(record => record).ToArray();
        }

        /// <summary>Deletes the session of the slot (Int16).</summary>
        [Command(DeleteClient, RA360)]
        private void OnDeleteSession(ref Parameters parameters, byte[] data)
        {
            sessions.Remove(parameters.ReadInt16());
            parameters.Clear();
        }

        private void StoreSession(short slot, DateTime date, ulong subject, ulong examiner, string right, string left)
        {
            var record = new byte[SessionLength];
            PutDate(record, 0, date);
            BitConverter.GetBytes(subject).CopyTo(record, 4);
            BitConverter.GetBytes(examiner).CopyTo(record, 12);
            // At load the serial number may not have been read yet.
            Encoding.ASCII.GetBytes(SerialNumber ?? Value("SerialNumber", "")).Take(32).ToArray().CopyTo(record, 20);
            Thresholds(right).CopyTo(record, 58);
            Thresholds(left).CopyTo(record, 69);
            BitConverter.GetBytes(slot).CopyTo(record, 81);
            sessions[slot] = record;
        }

        private static byte[] Thresholds(string items) =>
            items.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(item => item == "-" ? (byte)127 : (byte)sbyte.Parse(item)).ToArray();
    }
}
