// Part of the stand-in for ZALNERO.Common.UsbCommunication: the simulated USB devices.
//
// To add a device: write a class deriving from SimulatedDevice in its own file (its Handle answers the commands),
// and a data file SimulatedDevices/<ClassName>.txt beside it with one block per unit: "Pid=", "Serial=" and the
// device's own starting contents as "Key=Value" lines, blocks separated by a blank line, "#" starts a comment.
// "Product=" gives the USB product name. The class reads its own keys in Load. A device answers a read command
// (0x4nnn, whose reply carries a data block) in Read, and sends an event with RaiseEvent. Nothing in this file
// needs to change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public abstract class SimulatedDevice
    {
        private static List<SimulatedDevice> devices;
        private DateTime offlineUntil;

        /// <summary>When set, no device is present (as with no device plugged in).</summary>
        public static bool NoDevice { get; set; }

        /// <summary>Every simulated unit, as read from the data files.</summary>
        public static IList<SimulatedDevice> Devices => devices ?? LoadAll();

        public int ProductId { get; private set; }
        public long Serial { get; private set; }

        /// <summary>The USB product name.</summary>
        public string Product { get; private set; }

        /// <summary>An event the device sends: its code, its parameters, its data block.</summary>
        internal event Action<ushort, Parameters, byte[]> EventRaised = (code, parameters, data) => { };

        /// <summary>The device left the bus (it restarts).</summary>
        internal event Action Restarted = () => { };

        /// <summary>How many times the device has started; a channel opened before a restart is closed.</summary>
        public int Starts { get; private set; }

        /// <summary>How long the device stays away when it restarts.</summary>
        protected TimeSpan RestartTime { get; set; } = TimeSpan.FromMilliseconds(300);

        public bool Present => !NoDevice && DateTime.UtcNow >= offlineUntil;

        /// <summary>Reads the starting contents of every unit from the data files (again, if called again).</summary>
        public static IList<SimulatedDevice> LoadAll()
        {
            var folder = Path.Combine(Path.GetDirectoryName(typeof(SimulatedDevice).Assembly.Location), "SimulatedDevices");
            var list = new List<SimulatedDevice>();
            foreach (var file in Directory.GetFiles(folder, "*.txt").OrderBy(f => f))
            {
                var type = typeof(SimulatedDevice).Assembly.GetType(typeof(SimulatedDevice).Namespace + "." + Path.GetFileNameWithoutExtension(file), true);
                foreach (var block in ReadBlocks(file))
                {
                    var device = (SimulatedDevice)Activator.CreateInstance(type);
                    device.ProductId = Convert.ToInt32(block["Pid"], block["Pid"].StartsWith("0x") ? 16 : 10);
                    device.Serial = long.Parse(block["Serial"]);
                    device.Product = block.TryGetValue("Product", out var product) ? product : null;
                    device.Load(block);
                    list.Add(device);
                }
            }
            return devices = list;
        }

        internal static IEnumerable<SimulatedDevice> Find(int productId)
        {
            return Devices.Where(d => d.ProductId == productId && d.Present);
        }

        /// <summary>Takes the device's own starting contents from its block of the data file.</summary>
        protected abstract void Load(IDictionary<string, string> values);

        /// <summary>Answers one command: the request is in parameters, the reply replaces it; data is the data
        /// block sent with it (empty if none). Throws when the device refuses the command.</summary>
        internal abstract void Handle(ushort command, ref Parameters parameters, byte[] data);

        /// <summary>Answers a read command: the request is in parameters, the reply replaces it, and the reply's data
        /// block is returned. Throws when the device refuses the command.</summary>
        internal virtual byte[] Read(ushort command, ref Parameters parameters) =>
            throw new IOException($"The device has no data to read for command 0x{command:X4}.");

        /// <summary>Restarts the device (as on a reset command or a power cycle): it leaves the bus for RestartTime
        /// and comes back; a channel open to it is lost.</summary>
        public void Restart()
        {
            Starts++;
            offlineUntil = DateTime.UtcNow + RestartTime;
            Restarted();
            OnRestart();
        }

        /// <summary>Called when the device restarts: it takes up its state after power-up.</summary>
        protected virtual void OnRestart()
        {
        }

        /// <summary>Sends an event to the channel connected to the device.</summary>
        protected void RaiseEvent(ushort code, Parameters parameters, byte[] data = null) =>
            EventRaised(code, parameters, data ?? new byte[0]);

        private static IEnumerable<Dictionary<string, string>> ReadBlocks(string file)
        {
            var block = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(file).Select(l => l.Trim()).Concat(new[] { "" }))
            {
                if (line.Length == 0 && block.Count > 0)
                {
                    yield return block;
                    block = new Dictionary<string, string>();
                }
                else if (line.Length > 0 && !line.StartsWith("#"))
                {
                    var i = line.IndexOf('=');
                    block[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
                }
            }
        }
    }
}
