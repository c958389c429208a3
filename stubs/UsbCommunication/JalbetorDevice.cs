// Part of the stand-in for ZALNERO.Common.UsbCommunication: the simulated Jalbetor units (AD528, Pilot, RA360,
// MA33), starting from SimulatedDevices/JalbetorDevice.txt.
//
// The unit is one partial class in files by area (JalbetorDevice.<Area>.cs). To add an area, write a new file with
// `public partial class JalbetorDevice` and give its methods these attributes; nothing in this file changes:
//   [Command(code)] or [Command(code, productId, ...)]  void X(ref Parameters parameters, byte[] data)
//       answers a command (data: the data block sent with it); the request is in parameters, the reply replaces it.
//   [Command(code)]  byte[] X(ref Parameters parameters)  answers a read command (0x4nnn) with its data block.
//   [Load]  void X()   takes the area's starting contents from the data file (Value, Hex), once.
//   [Start] void X()   sets what the unit holds only while powered (at load and after each restart).
// A command code given with product ids is answered that way on those products only (e.g. 1042). SendEvent sends
// an event (while the PC has events switched on). Unknown commands are refused with an IOException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice : SimulatedDevice
    {
        public const int AD528 = 19, MA33 = 4104, Pilot = 4123, RA360 = 49155;
        private const ushort SetEvents = 1287, Reset = 1041;

        private delegate void CommandHandler(ref Parameters parameters, byte[] data);
        private delegate byte[] ReadHandler(ref Parameters parameters);

        private readonly Dictionary<ushort, Delegate> handlers = new Dictionary<ushort, Delegate>();
        private IDictionary<string, string> values;

        public JalbetorDevice()
        {
            RestartTime = TimeSpan.FromMilliseconds(150);
        }

        /// <summary>Whether the PC has switched the unit's events on (SetEvents).</summary>
        public bool EventsEnabled { get; private set; }

        protected override void Load(IDictionary<string, string> values)
        {
            this.values = values;
            // A handler for this product comes before one for every product.
            var commands = from method in Methods<CommandAttribute>()
                           from attribute in method.GetCustomAttributes<CommandAttribute>()
                           orderby attribute.ProductIds.Length == 0
                           select new { method, attribute.Code, attribute.ProductIds };
            foreach (var command in commands)
            {
                if (command.ProductIds.Length > 0 ? !command.ProductIds.Contains(ProductId) : handlers.ContainsKey(command.Code))
                    continue;
                handlers[command.Code] = command.method.ReturnType == typeof(byte[])
                    ? Delegate.CreateDelegate(typeof(ReadHandler), this, command.method)
                    : Delegate.CreateDelegate(typeof(CommandHandler), this, command.method);
            }
            Run<LoadAttribute>();
            Run<StartAttribute>();
        }

        protected override void OnRestart() => Run<StartAttribute>();

        internal override void Handle(ushort command, ref Parameters parameters, byte[] data)
        {
            if (!(Handler(command) is CommandHandler handler))
                throw new IOException($"The {Product} does not know command 0x{command:X4}.");
            handler(ref parameters, data);
        }

        internal override byte[] Read(ushort command, ref Parameters parameters)
        {
            if (!(Handler(command) is ReadHandler handler))
                throw new IOException($"The {Product} has no data to read for command 0x{command:X4}.");
            return handler(ref parameters);
        }

        /// <summary>The value of the key in the unit's block of the data file, or fallback.</summary>
        protected string Value(string key, string fallback = null) => values.TryGetValue(key, out var value) ? value : fallback;

        /// <summary>The bytes written in hex under the key; none when the key is missing.</summary>
        protected byte[] Hex(string key)
        {
            var text = Value(key, "");
            return Enumerable.Range(0, text.Length / 2).Select(i => byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber)).ToArray();
        }

        /// <summary>A file beside the data file, named under the key.</summary>
        protected byte[] File(string key) =>
            System.IO.File.ReadAllBytes(Path.Combine(Path.GetDirectoryName(typeof(SimulatedDevice).Assembly.Location), "SimulatedDevices", Value(key)));

        /// <summary>Sends an event when the PC has switched them on.</summary>
        protected void SendEvent(ushort code, Parameters parameters)
        {
            if (EventsEnabled)
                RaiseEvent(code, parameters);
        }

        [Start]
        private void StartEvents() => EventsEnabled = false;

        [Command(SetEvents)]
        private void OnSetEvents(ref Parameters parameters, byte[] data)
        {
            EventsEnabled = parameters.ReadByte() != 0;
            parameters.Clear();
        }

        /// <summary>The unit restarts: it leaves the bus and comes back after RestartTime.</summary>
        [Command(Reset)]
        private void OnReset(ref Parameters parameters, byte[] data)
        {
            parameters.Clear();
            Restart();
        }

        private Delegate Handler(ushort command) => handlers.TryGetValue(command, out var handler) ? handler : null;

        private IEnumerable<MethodInfo> Methods<T>() where T : Attribute =>
            GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Where(method => method.GetCustomAttributes<T>().Any());

        private void Run<T>() where T : Attribute
        {
            foreach (var method in Methods<T>())
                method.Invoke(this, null);
        }

        [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
        private class CommandAttribute : Attribute
        {
            public CommandAttribute(ushort code, params int[] productIds)
            {
                Code = code;
                ProductIds = productIds;
            }

            public ushort Code { get; }
            public int[] ProductIds { get; }
        }

        [AttributeUsage(AttributeTargets.Method)]
        private class LoadAttribute : Attribute
        {
        }

        [AttributeUsage(AttributeTargets.Method)]
        private class StartAttribute : Attribute
        {
        }
    }
}
