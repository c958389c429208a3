// Stand-in for more auxiliary interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in this
// repository), as the calibration screens call them: probe and shoulder box, Bluetooth, switches, pressure sensors,
// support requests. Only the members the parts call.
using System;

namespace ZALNERO.Common.GeneralHardware.Auxiliary
{
    public delegate void ProbeShoulderBoxStatusDelegate(bool probeStatusOn, bool shoulderBoxStatusOn);

    /// <summary>Whether the impedance probe and the shoulder box are attached.</summary>
    public interface IProbeShoulderBoxStatus
    {
        bool ProbeStatusOn { get; }
        bool ShoulderBoxStatusOn { get; }
        event ProbeShoulderBoxStatusDelegate ProbeShoulderBoxStatusChanged;
    }

    public enum BluetoothStatus
    {
        Normal,
        CommandMode
    }

    public interface IBluetoothSetup
    {
        int BaudRate { get; set; }
        BluetoothStatus BluetoothStatus { get; set; }
        void SendCommand(string command);
        string ReadBuffer();
        void PerformAutoSetup();
        bool TestSetup();
        void ClearPairing();
    }

    public enum ArmstongSwitch
    {
        FreeField
    }

    public interface ISwitchControl
    {
        void SetSwitch(ArmstongSwitch armstongSwitch, bool on);
    }

    /// <summary>Tells which properties a device lets the PC set.</summary>
    public interface ISupportRequest
    {
        bool HasPropertySetter<T>(string propertyName);
    }

    public enum PressureSensorType
    {
        Barometer
    }

    public interface IPressureSensors
    {
        double GetPressure(PressureSensorType sensorType);
    }

    /// <summary>Where a measured value lies against its limits (the limit comes with it).</summary>
    public enum ErrorRange
    {
        WithInNorm,
        BelowNorm,
        AboveNorm,
        GainIsToLow,
        GainIsToHigh
    }
}
