// Stand-in for the device synchronisation interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in
// this repository): the patients and test sessions a device holds. Only the members the parts call.
using System;
using System.Collections.Generic;

namespace ZALNERO.Common.GeneralHardware.DeviceSync
{
    public delegate void DataTransferDelegate();

    public interface IDeviceSync
    {
        IPatientList PatientList { get; }
        event DataTransferDelegate DataTransferEvent;
    }

    /// <summary>The patients on a device.</summary>
    public interface IPatientList
    {
    }

    public interface ICombinedProtocolList
    {
    }

    public interface ICombinedSession
    {
    }

    /// <summary>One test session of a patient, as XML.</summary>
    public interface IXmlSession
    {
    }

    public interface IPatient
    {
        string FirstName { get; }
        string LastName { get; }
        DateTime BirthDate { get; }
        Guid UniqueId { get; }
    }

    /// <summary>Where a patient's data lie on the device; equal when they lie in the same place.</summary>
    public class PatientMetaData
    {
    }

    /// <summary>The ears a test's data are for.</summary>
    [Flags]
    public enum Side
    {
        None = 0,
        Right = 1,
        Left = 2,
        Both = Left | Right,
        Binaural = 4,
        Undefined = 8
    }

    public static class Constants
    {
        /// <summary>The id of the pseudo-patient that a device's monitor sessions belong to.</summary>
        public static readonly Guid MonitorGuid = new Guid("6a1f7d3e-2c4b-4e8a-9b0d-5f3c2e1a7b90");
    }
}
