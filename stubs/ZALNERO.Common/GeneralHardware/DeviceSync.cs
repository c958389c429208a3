// Stand-in for the device synchronisation interfaces of the maker's ZALNERO.Common.GeneralHardware library (not in
// this repository): the patients and test sessions a device holds. Only the members the parts call.
using System;
using System.Collections.Generic;
using System.Xml.Linq;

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
        /// <summary>The patients the device holds now (read from it).</summary>
        IEnumerable<IPatient> Patients { get; }

        /// <summary>Deletes the patient and its data from the device.</summary>
        void Remove(IPatient patient);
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
        XElement Session { get; }
    }

    public interface IPatient
    {
        string FirstName { get; }
        string LastName { get; }
        string Id { get; }
        DateTime BirthDate { get; }
        Guid UniqueId { get; }
        IEnumerable<IXmlSession> XmlSessions { get; }
    }

    /// <summary>Where a patient's data lie on the device; equal when they lie in the same place.</summary>
    public class PatientMetaData
    {
        public PatientMetaData(object location)
        {
            Location = location;
        }

        /// <summary>The place on the device: a folder, a record's slot.</summary>
        public object Location { get; }

        public override bool Equals(object obj) => obj is PatientMetaData other && Equals(Location, other.Location);

        public override int GetHashCode() => Location?.GetHashCode() ?? 0;

        public static bool operator ==(PatientMetaData a, PatientMetaData b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);

        public static bool operator !=(PatientMetaData a, PatientMetaData b) => !(a == b);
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
