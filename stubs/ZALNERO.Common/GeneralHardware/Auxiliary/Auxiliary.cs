// Stand-in for the auxiliary device interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in this
// repository): PC control, display, keys, LEDs, clock, serial number, storage, files, plugs and the like. Only the
// members the parts call. Enum values that go to a device are its codes.
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    /// <summary>How far the PC controls the device (sent to it as a byte).</summary>
    public enum PcControlMode
    {
        None = 0,
        On = 1,
        Off = 2,
        Passive = 3,
        FullControl = 4,
        PcOverRide = 5
    }

    public interface IPcControlMode
    {
        PcControlMode PcControlMode { get; set; }
    }

    public interface IScreenCapture
    {
        /// <summary>The device's display as a BMP file; null when there is no image.</summary>
        byte[] GetDisplay();
    }

    public enum LedState
    {
        Off,
        On,
        Flashing,
        Enabled = On,
        Disabled = Off
    }

    /// <summary>A group of LEDs set together: bit i of BitPattern lights LED i.</summary>
    public interface ILedGroup
    {
        int BitPattern { get; set; }
        int DiodeCount { get; }
    }

    public interface ILedControl
    {
        void SetSingleDiode(int index, LedState value);
        int SingleDiodeCount { get; }
    }

    /// <summary>Tells which LED of the device changed: on (true), off (false) or unknown (null), and which.</summary>
    public interface ILedStateUpdate
    {
        event Action<bool?, Enum> LedChange;
    }

    /// <summary>Presses and releases the device's keys from the PC.</summary>
    public interface IKeyboardHelper
    {
        void OnKeyDown(int key);
        void OnKeyUp(int key);
    }

    /// <summary>The keys of an audiometer's keyboard, as the applications know them.</summary>
    public enum Key
    {
        None,
        FSetup,
        KeyF1,
        KeyF2,
        KeyF3,
        KeyF4,
        KeyF5,
        KeyF6,
        FreqDown,
        FreqUp,
        FTest,
        FDelete,
        FSession,
        FPrint,
        TalkForward,
        ToneWarble,
        ExtRange,
        Masking,
        Synch,
        Store,
        Right,
        Left,
        Bone,
        ManRev,
        SingleMulti,
        Shift,
        Frequency,
        Level,
        Tone,
        Up,
        Down
    }

    public delegate void KeyChangeEvent(Key key);

    /// <summary>The keys pressed and released on the device itself.</summary>
    public interface IAudiometerKeyboard
    {
        event KeyChangeEvent KeyDown;
        event KeyChangeEvent KeyUp;

        /// <summary>Calibrates the keyboard's keys.</summary>
        void Calibrate();
    }

    public interface IBacklightControl
    {
        int Level { set; }
    }

    public interface IBoot
    {
        /// <summary>Restarts the device and returns once it has gone.</summary>
        void Reset();

        /// <summary>Starts the signal processor's program of a measurement group.</summary>
        void Boot(MeasurementGroup measurementGroup);
        MeasurementGroup BootedModuleId { get; }
    }

    /// <summary>Locks the device's calibration to a company: password and company id lock, unlock and activate
    /// calibration for the session; the device asks for an activation with a seed.</summary>
    public interface ICalibrationLock
    {
        event Action<byte[]> RequestActivate;
        bool IsLocked { get; }
        bool LockDevice(byte[] password, Guid companyId, string companyName);
        bool UnlockDevice(byte[] password, Guid companyId);
        bool ActivateCalibration(byte[] password, Guid companyId);
    }

    /// <summary>Numbered blocks of data the device keeps (language packs); progress in percent.</summary>
    public interface IDataBlocks
    {
        byte[] GetBlock(int slot, int length, Action<int> percentDone = null);
        void SetBlock(int slot, byte[] data, Action<int> percentDone = null);
    }

    public interface IDeviceSerialNumber
    {
        string SerialNumber { get; }
        void SetSerialNumber(string serialNumber);
    }

    public interface IStorageFormat
    {
        /// <summary>Part done, 0..1.</summary>
        event Action<double> ProgressChanged;

        /// <summary>Formats the device's storage; Completed tells the result.</summary>
        void Format();

        event Action<bool> Completed;
    }

    public interface IPlugSense
    {
    }

    /// <summary>What is plugged into an output, as its cable's id tells.</summary>
    public enum PlugState
    {
        NoOutput = 0,
        Headset,
        Insert,
        SoundField,
        NoOutputId,
        NotInPort,
        PlugActivated,
        Unknown,
        PlugNoSense,
        NotAvailable,
        Connected = Headset
    }

    /// <summary>Tells which plugs (cables with an id) are in the outputs.</summary>
    public interface IUniqueIdReader
    {
        PlugState GetState(Audiometer.OutputTransducer outputTransducer);
        event Action<Audiometer.OutputTransducer> CorrectPlugInserted;
        event Action<Audiometer.OutputTransducer> IncorrectPlugInserted;
        event Action<Audiometer.OutputTransducer> PlugRemoved;
    }

    /// <summary>Named settings of the device.</summary>
    public interface IHardwareSetup
    {
        /// <summary>The names of the settings and the type of each value.</summary>
        IDictionary<string, Type> ValueTypes { get; }

        object this[string name] { get; set; }
    }

    public enum DirectoryLocation
    {
        FirstHearingArea,
        FixtureArea,
        LanguageArea
    }

    /// <summary>The device's file system; paths use '\'.</summary>
    public interface IFileHandler
    {
        string[] GetDirectoryNames(string path);
        string[] GetFileNames(string path);

        /// <summary>The names that match the filter ('?' one character, '*' any run).</summary>
        string[] GetFileNames(string path, string filter);
        byte[] GetFile(string path);
        void SetFile(string path, byte[] data);
        void DeleteFile(string path);
        void CreateDirectory(string path);
        void DeleteDirectory(string path);
        void RenameDirectoryOrFile(string path, string newName);
    }

    public interface IImageFilesTransfer
    {
        /// <summary>Stores the image as the device's print logo.</summary>
        void TransferPrintLogo(System.IO.Stream imageStream);
    }
}
