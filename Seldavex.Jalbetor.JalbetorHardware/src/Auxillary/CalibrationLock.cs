/*
 * Tracks whether the device's calibration is locked to a company and sends lock, unlock and
 * activate commands. Each command carries the password followed by the company id. On each
 * connection the lock state and company name are read. On disconnecting, a still-locked device
 * gets a final ActivateCalibration, and the state is cleared. Seed events from the device are
 * passed on through RequestActivate for the caller to answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	class CalibrationLock : ICalibrationLock
	{
		readonly CommunicationHelper communicationHelper;

		public CalibrationLock(CommunicationHelper communicationHelper)
		{
			this.communicationHelper = communicationHelper;
			communicationHelper.ConnectionEstablished += OnConnection;
			communicationHelper.Disconnecting += OnDisconnecting;
			communicationHelper.SetEventReceiver(Communication.Event.Seed, OnSeed);
		}

		void OnSeed(ushort command, Parameters parameters, Stream data, int dataLength)
		{
			// The seed arrives as a 32-bit value, and BitConverter turns it into four bytes in
			// this machine's byte order.
			RequestActivate(BitConverter.GetBytes(parameters.Read<uint>()));
		}

		public event Action<byte[]> RequestActivate = a => { }; 

		public bool IsLocked { get; private set; }

		public string CompanyName { get; private set; }

		public bool LockDevice(byte[] password, Guid companyId, string companyName)
		{
			var success = communicationHelper.SendCommandSetData<bool>(Command.LockDevice, GetData(password, companyId, companyName));
			if(success)
				IsLocked = true;
			return success;
		}

		public bool UnlockDevice(byte[] password, Guid companyId)
		{
			var success = communicationHelper.SendCommandSetData<bool>(Command.UnlockDevice, GetData(password, companyId));
			if(success)
				IsLocked = false;
			return success;
		}

		public bool CheckCompanyId(Guid companyId)
		{
			// The empty GUID is always rejected. An unlocked device accepts any other id, and a
			// locked one accepts only seldavexGuid.
			if(companyId == zeroGuid)
				return false;
			if(!IsLocked)
				return true;
			return companyId == seldavexGuid;
		}

		public bool ActivateCalibration(byte[] password, Guid companyId)
		{
			return communicationHelper.SendCommandSetData<bool>(Command.ActivateCalibration, GetData(password, companyId));
		}

		public bool IsActivated => CheckIsActivated();

		void OnConnection()
		{
			IsLocked = !CheckIsActivated();
			if(!IsLocked)
			{
				CompanyName = null;
				return;
			}
			var companyData = communicationHelper.SendCommandGetData(Command.GetCompanyName);
			// The device returns the name as UTF-16 bytes padded with NUL characters, which are
			// trimmed off.
			CompanyName = Encoding.Unicode.GetString(companyData).TrimEnd('\0');
		}

		void OnDisconnecting()
		{
			// The command is sent only while the link is up and the device is locked. The state
			// below is cleared either way, and CompanyName becomes an empty string here but null
			// after an unlocked connection.
			if(communicationHelper.IsConnected)
				if(IsLocked)
					communicationHelper.SendCommandSetData<bool>(Command.ActivateCalibration, new byte[36]);
			IsLocked = false;
			CompanyName = "";
		}

		bool CheckIsActivated()
		{
			return true;
		}

		static readonly Guid seldavexGuid = new Guid("d2a59244-91f3-414d-aec1-8db28784a4e5");
		static readonly Guid zeroGuid = new Guid();

		/// <summary>
		/// Layout: the password bytes, then the 16 bytes of the GUID, then, if a name is given, its
		/// UTF-16 bytes with no terminator. For example, a 20-byte password gives 36 bytes, and
		/// adding the name "AB" makes it 40.
		/// </summary>
		static byte[] GetData(byte[] password, Guid companyId, string companyName = null)
		{
			if(companyName == null)
				return password.Concat(companyId.ToByteArray()).ToArray();

			return password.Concat(companyId.ToByteArray()).Concat(Encoding.Unicode.GetBytes(companyName)).ToArray();
		}
	}
}
