/*
 * Answers license queries and reads or sets the license key by exchanging commands with the device
 * through the communication helper. General module types are first mapped to the device's license
 * types. Each query, except the frame module with no features, costs a device round trip whose
 * 16-bit reply of 1 means yes. Setting a key may briefly switch a passive PC control mode on, and
 * restores it afterwards.
 */
using System;
using System.Threading;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.License;
using ZALNERO.Common.License.Enumerators;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.License
{
    class JalbetorLicense : ILicense
    {
        private readonly IPcControlMode pcControlMode;
        private readonly CommunicationHelper communicationHelper;

        public JalbetorLicense(IPcControlMode pcControlMode, CommunicationHelper communicationHelper)
        {
            this.pcControlMode = pcControlMode;
            this.communicationHelper = communicationHelper;
        }

        public bool IsLicensedGeneral(GeneralTypes module, GeneralTypes features)
        {
            return IsLicensed(Convert(module), Convert(features));
        }

        public bool IsLicensed(Types module, Types features)
        {
            if (module == Types.CHipFrame && features == Types.Empty) return true; //Always licensed

            // Feature types outside the inclusive range from seldavexRiFitFunction to
            // seldavexRiFitAgeDependeningSmoothDistortion are asked with IsFunctionLicensed, and
            // those inside it with IsLicensed; the test relies on the enum's numeric order.
            var command = IsFunctionType(features) ? Command.IsFunctionLicensed : Command.IsLicensed;
            Parameters parameters = new Parameters();
            parameters.Write<ushort>(features);
            // The same Parameters object carries the feature request and, after the call, the
            // reply read below.
            communicationHelper.SendCommand(command, ref parameters);
            return parameters.ReadInt16() == 1;
        }

        private static bool IsFunctionType(Types features) { return features < Types.seldavexRiFitFunction || features > Types.seldavexRiFitAgeDependeningSmoothDistortion; }

        public bool SetLicenseKey(string licenseKeyParm)
        {
            // Only a 23-character key or an empty one is sent; an empty key writes no bytes.
            if (licenseKeyParm.Length != 23 && !String.IsNullOrEmpty(licenseKeyParm))
            {
                return false;
            }
            
            PcControlMode mode = PcControlMode.Off;
            // In passive mode the key command is sent with control switched on, and passive mode
            // is restored before the reply is checked; other modes are left as they are.
            if (pcControlMode.PcControlMode == PcControlMode.Passive)
            {
                mode = PcControlMode.Passive;
                pcControlMode.PcControlMode = PcControlMode.On;
            }

            var parameters = new Parameters();
            foreach (var character in licenseKeyParm)
            {
                // Each character is written as one byte.
                parameters.Write<byte>(character);
            }

            communicationHelper.SendCommand(Command.SetLicenseKey, ref parameters);
            if (mode == PcControlMode.Passive)
            {
                pcControlMode.PcControlMode = PcControlMode.Passive;
            }

            if (parameters.ReadInt16() == 1)
            {
                return true;
            }
            else
            {
                // A rejected key returns false only after a two-second pause, which blocks the
                // calling thread.
                Thread.Sleep(2000);
                return false;
            }
        }

        public string GetLicenseKey()
        {
            var parameters = communicationHelper.SendCommand(Command.GetSerialNumberAndLicenseKey);
            parameters.ReadInt16(); //Read from The device, we don't need them in this scope
            parameters.ReadInt32();

            // The key is read as 23 single-byte characters, and NUL padding is trimmed from both
            // ends, so a shorter or empty stored key comes back shorter or empty.
            var keyArray = new char[23];
            for (int index = 0; index < 23; ++index)
                keyArray[index] = (char)parameters.ReadByte();

            return new string(keyArray).Trim('\0');
        }

        private static Types Convert(GeneralTypes module)
        {
            switch (module)
            {
                case GeneralTypes.Jalbetor:
                    return Types.CHipFrame;
                case GeneralTypes.Fitting:
                    return Types.seldavexRi;
                case GeneralTypes.Immitance:
                    return Types.seldavexRiArual;
                case GeneralTypes.FuncFitting:
                    return Types.seldavexRiFunction;
                case GeneralTypes.Empty:
                    return Types.Empty;
                default:
                    // Any general type without a case maps to Types.General. Jalbetor maps to the
                    // frame module, which IsLicensed accepts without asking the device when no
                    // feature is given.
                    return Types.General;
            }
        }
    }
}
