// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the calibration lock. A company locks the unit with
// its password (20 bytes) and company id (16 bytes), followed by its name (UTF-16); the same password and id unlock
// it, or activate calibration until the unit restarts (36 zero bytes end an activation). The lock is kept over a
// restart. While locked and not activated, the unit refuses calibration and sends a seed (Seed event).
using System;
using System.IO;
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ActivateCalibration = 0x800A, UnlockDevice = 0x800B, LockDevice = 0x800C, GetCompanyName = 0x400A,
            SeedEvent = 0x2511;
        private const int LockKeyLength = 20 + 16;
        private readonly Random seeds = new Random();
        private byte[] lockKey;
        private bool activated;

        /// <summary>The name of the company the unit is locked to; null when it is not locked.</summary>
        public string LockCompany { get; private set; }

        [Start]
        private void StartLock() => activated = false;

        [Command(LockDevice)]
        private void OnLockDevice(ref Parameters parameters, byte[] data)
        {
            var locked = lockKey == null && data.Length >= LockKeyLength;
            if (locked)
            {
                lockKey = data.Take(LockKeyLength).ToArray();
                LockCompany = Encoding.Unicode.GetString(data, LockKeyLength, data.Length - LockKeyLength);
            }
            Reply(ref parameters, locked);
        }

        [Command(UnlockDevice)]
        private void OnUnlockDevice(ref Parameters parameters, byte[] data)
        {
            var unlocked = IsLockKey(data);
            if (unlocked)
            {
                lockKey = null;
                LockCompany = null;
                activated = false;
            }
            Reply(ref parameters, unlocked);
        }

        [Command(ActivateCalibration)]
        private void OnActivateCalibration(ref Parameters parameters, byte[] data)
        {
            var end = data.Length == LockKeyLength && data.All(b => b == 0);
            if (end)
                activated = false;
            else if (IsLockKey(data))
                activated = true;
            Reply(ref parameters, end || IsLockKey(data));
        }

        [Command(GetCompanyName)]
        private byte[] OnGetCompanyName(ref Parameters parameters)
        {
            parameters.Clear();
            return Encoding.Unicode.GetBytes(LockCompany ?? "");
        }

        /// <summary>Refuses what a locked unit does not allow, and asks for an activation with a new seed.</summary>
        private void CheckUnlocked()
        {
            if (lockKey == null || activated)
                return;
            var seed = new Parameters();
            seed.Write((uint)seeds.Next());
            SendEvent(SeedEvent, seed);
            throw new IOException($"The {Product}'s calibration is locked.");
        }

        private bool IsLockKey(byte[] data) => lockKey != null && data.Length == LockKeyLength && data.SequenceEqual(lockKey);

        private static void Reply(ref Parameters parameters, bool success)
        {
            parameters.Clear();
            parameters.Write(success);
        }
    }
}
