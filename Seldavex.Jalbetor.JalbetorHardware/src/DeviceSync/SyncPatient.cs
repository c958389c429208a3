/*
 * Represents a patient that a device holds, exposing the IPatient surface with fixed empty values
 * for the fields the device does not carry. The strategy constructor asks the load/save strategy
 * to fill the patient and then to list its sessions. The other two constructors set identity
 * directly or wrap a single monitor session, with no strategy. Equality matches on UniqueId or,
 * when an id is empty, on metadata, while ordering runs by last name, first name, birth date, then
 * UniqueId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.GeneralHardware.DeviceSync;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync
{
    internal class SyncPatient : IPatient, IComparable<IPatient>, IComparable
    {
        /// <summary>
        /// LoadDataFromHardware turns this all-F GUID into Guid.Empty, which sends such patients
        /// into the metadata branches of the equality operator.
        /// </summary>
        private static readonly Guid ChangedGuid = new Guid("FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF");
        private PatientMetaData metaData;
        private readonly IPatientLoadSaveStrategy patientLoadSaveStrategy;

        public string FirstName { get; private set; } = "Unknown";

        public string LastName { get; private set; } = "Unknown";

        public string Id { get; private set; } = "";

        public SyncPatient(IPatientLoadSaveStrategy patientLoadSaveStrategy, object metaData)
        {
            this.patientLoadSaveStrategy = patientLoadSaveStrategy;
            // The cast throws InvalidCastException for any object that is not a PatientMetaData;
            // null passes through.
            this.metaData = (PatientMetaData)metaData;
            // This must be set before LoadInfo, which does nothing while OnHardware is false.
            OnHardware = true;
            LoadInfo();

            try
            {
                // A failing session load leaves no sessions, so construction still succeeds.
                XmlSessions = patientLoadSaveStrategy.LoadSessionList(this).OfType<IXmlSession>().ToArray();
            }
            catch (Exception)
            {
                XmlSessions = new IXmlSession[] { };
            }
        }

        public SyncPatient(Guid guid, string firstName, string lastName, string id, IXmlSession xmlSession = null)
        {
            UniqueId = guid;
            FirstName = firstName;
            LastName = lastName;
            Id = id;
            XmlSessions = xmlSession == null ? new IXmlSession[] { } : new[] { xmlSession };
        }

        public SyncPatient(XmlSession monitorSession)
        {
            // Id keeps its initial empty string, and the strategy stays null, so LoadInfo is a
            // no-op here.
            UniqueId = Constants.MonitorGuid;
            FirstName = "";
            LastName = "";
            OnHardware = true;
            XmlSessions = new IXmlSession[] { monitorSession };
        }

        public Guid UniqueId { get; private set; }
        public string Address => "";
        public string Zip => "";
        public DateTime BirthDate { get; }
        public string Telephone => "";
        public bool? IsFemale => null;
        public bool HasData => XmlSessions.Any();
        public IList<ICombinedSession> CombinedSessions => Enumerable.Empty<ICombinedSession>().ToList();
        public void RemoveCombinedSessions(IEnumerable<ICombinedSession> combinedSessions)
        {
        }

        public void DeleteAllSessions()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Mirrors OnHardware, so a patient built with the identity constructor reports unsaved
        /// changes.
        /// </summary>
        public bool ChangesSaved => OnHardware;

        public void LoadInfo()
        {
            if (OnHardware)
                patientLoadSaveStrategy?.LoadPatient(this);
        }

        public bool OnHardware { get; set; }

        public object MetaData
        {
            get { return metaData; }
            set { metaData = (PatientMetaData)value; }
        }

        public void LoadDataFromHardware(Guid guid, string firstName, string lastName, string id)
        {
            // The sentinel becomes Guid.Empty, while any other GUID, including Guid.Empty itself,
            // is stored unchanged.
            UniqueId = guid != ChangedGuid ? guid : default(Guid);
            FirstName = firstName;
            LastName = lastName;
            Id = id;
        }

        public override string ToString()
        {
            return LastName + ", " + FirstName + " - " + Id;
        }

        public override bool Equals(object obj)
        {
            // A non-SyncPatient argument becomes null, and this is never null, so the result is
            // false.
            return this == obj as SyncPatient;
        }

        /// <summary>
        /// Patients are equal by UniqueId alone or by metadata alone, so no field is the same for
        /// every equal pair: all share one hash code.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }

        public static bool operator !=(SyncPatient a, SyncPatient b)
        {
            return !(a == b);
        }

        public static bool operator ==(SyncPatient a, SyncPatient b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
                return false;
            // When both ids are empty, only metadata decides, whether or not the patients are on
            // hardware.
            if (a.UniqueId == Guid.Empty && b.UniqueId == Guid.Empty)
                return a.metaData == b.metaData;
            if (a.UniqueId == b.UniqueId)
                return true;
            // For example, if a has an empty id, is on hardware and shares metadata with b whose
            // id is G, the ids differ but this line makes them equal. If a were not on hardware,
            // the result would fall to b's check and be false.
            if (a.UniqueId == Guid.Empty && a.OnHardware)
                return a.metaData == b.metaData;
            return b.UniqueId == Guid.Empty && b.OnHardware && a.metaData == b.metaData;
        }

        public bool HasIdentification => false;
        public IEnumerable<IXmlSession> XmlSessions { get; }

        public int CompareTo(IPatient other)
        {
            // A null patient sorts before every patient.
            if (other == null)
                return 1;

            var ret = LastName.CompareTo(other.LastName);
            if (ret != 0)
                return ret;

            ret = FirstName.CompareTo(other.FirstName);
            if (ret != 0)
                return ret;

            // BirthDate is never assigned here, so it is always default(DateTime) on this side.
            ret = BirthDate.CompareTo(other.BirthDate);
            if (ret != 0)
                return ret;

            // UniqueId breaks ties, so two patients with the same names but different ids keep a
            // fixed order.
            ret = UniqueId.CompareTo(other.UniqueId);

            return ret;
        }

        public int CompareTo(object obj)
        {
            // Arguments that are not IPatient become null and therefore sort before this patient.
            return CompareTo(obj as IPatient);
        }
    }
}
