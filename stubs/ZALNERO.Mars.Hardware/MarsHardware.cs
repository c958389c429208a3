// Stand-in for the maker's ZALNERO.Mars.Hardware library: the AD226 ("Mars") audiometer, simulated in memory, as an
// IGeneralHardware. No device is attached here; this object is the device and the connection to it.
//
// For other files that add to the device (e.g. the audiometer part: standards, transducers, per-output/signal/frequency
// calibration values): write `public partial class MarsHardware` and implement `partial void AddAudiometerParts()`;
// there call Register<IYourInterface>(impl) for GetInterface<T>, RegisterMeasurement<IYourMeasurement>(() => new ...)
// for CreateMeasurement<T>, and Features.Add("name") for GetFeatureSupported. Keep every calibration value in the one
// store through GetValue/SetValue(set, key, value), with set = the ImportExportOption group it belongs to (None for
// values Import/Export leave alone); Save, Reload, Import and Export then carry them with the rest. Don't cache them.
// Name each key that Import may take with Importable<T>(set, keyPattern, check), or Import refuses a file holding it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using ZALNERO.Common.CommonTools.VersionTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.GeneralHardware.HardwareCalibration;
using ZALNERO.Common.GeneralHardware.HardwareCalibration.Test;

namespace ZALNERO.Mars.Hardware
{
    public partial class MarsHardware : IGeneralHardware, ICalibrationManager, ICalibrationInformation, IVersionInfo,
        IRealTimeClock, IFileSystemTest
    {
        public static class MarsHardwareFactory
        {
            /// <summary>The calibration program passes the AD226's USB product id (8) as the flags.</summary>
            public static IGeneralHardware CreateHardware(HardwareConstructionFlags flags) => new MarsHardware((int)flags);
        }

        const int Ad226ProductId = 8;
        const string XmlRoot = "MarsCalibration";
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        // The calibration store: values[set][key] is the device's working copy, stored[set][key] its non-volatile copy.
        readonly Dictionary<ImportExportOption, SortedDictionary<string, string>> values =
            new Dictionary<ImportExportOption, SortedDictionary<string, string>>();
        Dictionary<ImportExportOption, SortedDictionary<string, string>> stored;
        readonly Dictionary<Type, object> interfaces = new Dictionary<Type, object>();
        readonly Dictionary<Type, Func<object>> measurements = new Dictionary<Type, Func<object>>();
        // What Import takes: per set, the keys the device keeps (whole-key patterns) and the check each value's text passes.
        readonly List<(ImportExportOption Set, Regex Key, Func<string, bool> Check)> importable =
            new List<(ImportExportOption, Regex, Func<string, bool>)>();
        TimeSpan clockOffset;

        public MarsHardware(int productId)
        {
            ProductId = productId;
            // Starting contents of the device's non-volatile store.
            for (int channel = 0; channel < OutputDac.Length; channel++)
            {
                SetValue(ImportExportOption.None, "Output" + channel + ".Offset", (short)3800);
                SetValue(ImportExportOption.None, "Output" + channel + ".Gain", 1.0f);
            }
            SetValue(ImportExportOption.None, "LastCalibrationDate", new DateTime(2025, 6, 2, 10, 15, 0));
            SetValue(ImportExportOption.None, "NextCalibrationDate", new DateTime(2026, 6, 2));
            Register<ICalibrationManager>(this);
            Register<ICalibrationInformation>(this);
            Register<IVersionInfo>(this);
            Register<IRealTimeClock>(this);
            Register<IFileSystemTest>(this);
            RegisterMeasurement<IOutputCalibration>(() => new OutputCalibration(this));
            RegisterMeasurement<IAttenuatorTest>(() => new AttenuatorTest(this));
            AddAudiometerParts();
            stored = Copy(values);
        }

        partial void AddAudiometerParts();

        // ----- device state that is not calibration -----
        public int ProductId { get; }
        public long Serial { get; } = 22600117;
        /// <summary>False: the device is unplugged (a connection is lost, Connect finds nothing).</summary>
        public bool Present
        {
            get => present;
            set
            {
                present = value;
                if (!value && Connected)
                {
                    Connected = false;
                    ConnectionLost();
                }
            }
        }
        bool present = true;
        /// <summary>The value each output's DAC puts out now.</summary>
        public readonly short[] OutputDac = new short[2];
        /// <summary>The attenuators of the two output channels.</summary>
        public readonly OutputAttenuator[] OutputAttenuators = { new OutputAttenuator(), new OutputAttenuator() };
        /// <summary>The internal data flash, and its cells that no longer take a write.</summary>
        public readonly byte[] DataFlash = new byte[4096];
        public readonly HashSet<int> StuckFlashCells = new HashSet<int>();
        /// <summary>The USB flash drive attached to the device: an image file that a user puts beside this library as
        /// SimulatedDevices/MarsUsbDrive.img. No drive is attached while the file is missing.</summary>
        static readonly string UsbDrive = Path.Combine(Path.GetDirectoryName(typeof(MarsHardware).Assembly.Location),
            "SimulatedDevices", "MarsUsbDrive.img");
        public HashSet<string> Features { get; } = new HashSet<string>();

        // ----- IGeneralHardware -----
        public bool Connected { get; private set; }
        public string ProductName => "AD226";
        public IList<long> DetectedHardware => Present && ProductId == Ad226ProductId ? new List<long> { Serial } : new List<long>();
        public event ConnectionLostDelegate ConnectionLost = () => { };

        public bool Connect(long serial)
        {
            Connected = Present && ProductId == Ad226ProductId && (serial == 0 || serial == Serial);
            if (Connected)
            {
                Reload();
            }
            return Connected;
        }

        public void Disconnect()
        {
            Connected = false;
        }

        public T GetInterface<T>() => Connected && interfaces.TryGetValue(typeof(T), out object o) ? (T)o : default(T);

        public T CreateMeasurement<T>() => Connected && measurements.TryGetValue(typeof(T), out Func<object> f) ? (T)f() : default(T);

        public bool GetFeatureSupported(string feature) => Features.Contains(feature);

        /// <summary>The AD226's measurements run each on its own; none is tracked as the running one.</summary>
        public IMeasurement RunningMeasurement => null;

        /// <summary>The AD226 has no versioned parts besides its firmware and hardware.</summary>
        public Version ReadAdditionalVersion(string name) => null;

        /// <summary>The AD226 takes calibration values at any time: there is no mode to switch.</summary>
        public void SetCalibrationMode(bool calibrationModeOn)
        {
        }

        protected void Register<T>(T feature) => interfaces[typeof(T)] = feature;

        protected void RegisterMeasurement<T>(Func<T> create) where T : class => measurements[typeof(T)] = create;

        // ----- the calibration store -----
        public T GetValue<T>(ImportExportOption set, string key, T fallback)
        {
            if (!values.TryGetValue(set, out SortedDictionary<string, string> table) || !table.TryGetValue(key, out string text))
            {
                return fallback;
            }
            return Parse<T>(text);
        }

        static T Parse<T>(string text)
        {
            if (typeof(T) == typeof(DateTime))
            {
                return (T)(object)DateTime.Parse(text, Inv, DateTimeStyles.RoundtripKind);
            }
            return typeof(T).IsEnum ? (T)Enum.Parse(typeof(T), text) : (T)Convert.ChangeType(text, typeof(T), Inv);
        }

        public void SetValue<T>(ImportExportOption set, string key, T value)
        {
            if (!values.TryGetValue(set, out SortedDictionary<string, string> table))
            {
                values[set] = table = new SortedDictionary<string, string>();
            }
            object o = value;
            table[key] = o is DateTime d ? d.ToString("o", Inv) : o is IFormattable f && (o is float || o is double)
                ? f.ToString("R", Inv) : Convert.ToString(o, Inv);
        }

        /// <summary>Lets Import take the values of set whose keys match keyPattern and whose texts read as a T (a
        /// defined value for an enum) that passes check.</summary>
        protected void Importable<T>(ImportExportOption set, string keyPattern, Func<T, bool> check = null)
        {
            importable.Add((set, new Regex("^(?:" + keyPattern + ")$"), text =>
            {
                try
                {
                    T value = Parse<T>(text);
                    return (!typeof(T).IsEnum || Enum.IsDefined(typeof(T), value)) && (check == null || check(value));
                }
                catch (Exception)
                {
                    return false;
                }
            }));
        }

        static Dictionary<ImportExportOption, SortedDictionary<string, string>> Copy(
            Dictionary<ImportExportOption, SortedDictionary<string, string>> from)
        {
            return from.ToDictionary(p => p.Key, p => new SortedDictionary<string, string>(p.Value));
        }

        // ----- ICalibrationManager -----
        /// <summary>Writes the working values to the non-volatile store; the device stamps the calibration date.</summary>
        public void Save()
        {
            SetValue(ImportExportOption.None, "LastCalibrationDate", DateTime);
            stored = Copy(values);
        }

        public void Reload()
        {
            values.Clear();
            foreach (KeyValuePair<ImportExportOption, SortedDictionary<string, string>> set in Copy(stored))
            {
                values.Add(set.Key, set.Value);
            }
        }

        /// <summary>Takes the chosen sets from a file written by Export; a set the file lacks is left as it is. The whole
        /// file is checked first: when any set, key or value in it is not one the device keeps, nothing is taken.</summary>
        public void Import(XmlElement root, ImportExportOption options)
        {
            if (root == null || root.Name != XmlRoot)
            {
                throw new InvalidDataException("Not an AD226 calibration file.");
            }
            var taken = new Dictionary<ImportExportOption, SortedDictionary<string, string>>();
            foreach (XmlElement set in root.ChildNodes.OfType<XmlElement>())
            {
                if (set.Name != "Set" || !Enum.TryParse(set.GetAttribute("Name"), out ImportExportOption option) ||
                    !Enum.IsDefined(typeof(ImportExportOption), option))
                {
                    throw new InvalidDataException("Not a set of the AD226: " + set.Name + " " + set.GetAttribute("Name"));
                }
                var table = new SortedDictionary<string, string>();
                foreach (XmlElement value in set.ChildNodes.OfType<XmlElement>())
                {
                    string key = value.GetAttribute("Key");
                    if (value.Name != "Value" || !importable.Any(r => r.Set == option && r.Key.IsMatch(key) && r.Check(value.InnerText)))
                    {
                        throw new InvalidDataException("Not a value of the AD226: " + option + " " + value.Name + " " + key);
                    }
                    table.Add(key, value.InnerText);
                }
                if (option != ImportExportOption.None && (options & option) == option)
                {
                    taken[option] = table;
                }
            }
            foreach (KeyValuePair<ImportExportOption, SortedDictionary<string, string>> set in taken)
            {
                values[set.Key] = set.Value;
            }
        }

        public XmlDocument Export(ImportExportOption options)
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement(XmlRoot));
            foreach (KeyValuePair<ImportExportOption, SortedDictionary<string, string>> set in values.Where(p =>
                         p.Key != ImportExportOption.None && (options & p.Key) == p.Key).OrderBy(p => p.Key))
            {
                XmlElement element = (XmlElement)root.AppendChild(document.CreateElement("Set"));
                element.SetAttribute("Name", set.Key.ToString());
                foreach (KeyValuePair<string, string> value in set.Value)
                {
                    XmlElement item = (XmlElement)element.AppendChild(document.CreateElement("Value"));
                    item.SetAttribute("Key", value.Key);
                    item.InnerText = value.Value;
                }
            }
            return document;
        }

        // ----- ICalibrationInformation, IVersionInfo, IRealTimeClock -----
        public DateTime LastCalibrationDate => GetValue(ImportExportOption.None, "LastCalibrationDate", DateTime.MinValue);

        public DateTime NextCalibrationDate
        {
            get => GetValue(ImportExportOption.None, "NextCalibrationDate", DateTime.MinValue);
            set => SetValue(ImportExportOption.None, "NextCalibrationDate", value);
        }

        public Version HardwareVersion { get; } = new Version(2, 1);
        public Version FirmwareVersion { get; } = VersionHelper.GetVersionFromFirmware(1, 12, new DateTime(2015, 7, 8, 14, 20, 0));

        public DateTime DateTime
        {
            get => DateTime.Now + clockOffset;
            set => clockOffset = value - DateTime.Now;
        }

        // ----- IFileSystemTest -----
        /// <summary>Writes a test pattern over the attached drive, reads it back and restores the contents; fails
        /// without a drive.</summary>
        public bool TestUsbFlashDrive()
        {
            if (!File.Exists(UsbDrive))
            {
                return false;
            }
            byte[] keep = File.ReadAllBytes(UsbDrive);
            byte[] pattern = keep.Select((b, i) => (byte)(i * 7 + 0x55)).ToArray();
            File.WriteAllBytes(UsbDrive, pattern);
            bool ok = pattern.Length > 0 && File.ReadAllBytes(UsbDrive).SequenceEqual(pattern);
            File.WriteAllBytes(UsbDrive, keep);
            return ok;
        }

        /// <summary>Writes a pattern to every data flash cell, reads it back and restores the contents.</summary>
        public bool TestInternalFlash()
        {
            byte[] keep = (byte[])DataFlash.Clone();
            bool ok = true;
            for (int i = 0; i < DataFlash.Length; i++)
            {
                WriteFlash(i, (byte)(i * 7 + 0x55));
                ok &= DataFlash[i] == (byte)(i * 7 + 0x55);
                WriteFlash(i, keep[i]);
            }
            return ok;
        }

        public void FormatInternalFlash()
        {
            for (int i = 0; i < DataFlash.Length; i++)
            {
                WriteFlash(i, 0xFF);
            }
        }

        void WriteFlash(int address, byte value)
        {
            if (!StuckFlashCells.Contains(address))
            {
                DataFlash[address] = value;
            }
        }
    }
}
