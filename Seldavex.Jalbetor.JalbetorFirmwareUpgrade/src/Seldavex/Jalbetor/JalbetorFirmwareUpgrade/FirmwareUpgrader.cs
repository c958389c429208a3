/*
 * Loads the shared MCU firmware image into a device's MCU upgrade object and reports whether that
 * worked. The version constructor fixes a major version, defaulting to 1, that is written into log
 * and error messages. The device constructor then loads the image at once, so constructing one
 * with a device is the load. The loaded file version stays in the device's McuUpgrade object,
 * where later code reads it, and is also kept in FileFirmwareVersion here.
 */
using ZALNERO.Common.FirmwareUpdate.Jalbetor;
using System;
using System.Diagnostics;

namespace Seldavex.Jalbetor.JalbetorFirmwareUpgrade
{
    public class FirmwareUpgrader
    {
        private readonly int majorVersion;

        public FirmwareUpgrader(Version currentHardwareVersion)
        {
            if (currentHardwareVersion != null)
            {
                majorVersion = currentHardwareVersion.Major;
            }

            if (majorVersion == 0)
            {
                // we don't have a valid hardware version, but we still need something choose firmware from.
                // and the first version has hardware version 1.0.x
                majorVersion = 1;
            }
        }

        public FirmwareUpgrader(JalbetorHardware currentHardware)
            : this(currentHardware.HardwareFirmwareVersion)
        {
            LoadFirmware(currentHardware);
        }

        public static bool CheckFirmwareVersion(JalbetorHardware currentHardware)
        {
            try
            {
                var firmwareUpgrader = new FirmwareUpgrader(currentHardware);
                // ReadCode never returns null because it falls back to 0.0, so this is true
                // whenever the load did not throw.
                return firmwareUpgrader.FileFirmwareVersion != null;
            }
            catch (NotSupportedException) // file firmware is not supported for newer versions of the hardware currently.
            {
                Debug.WriteLine($"Firmware not supported for hardware version: {currentHardware.HardwareFirmwareVersion}");
                return false;
            }
        }

        public Version FileFirmwareVersion { get; private set; }

        public void LoadFirmware(JalbetorHardware currentHardware)
        {
            FileFirmwareVersion = ReadCode(currentHardware);
        }

        private Version ReadCode(JalbetorHardware currentHardware)
        {
            Debug.WriteLine($"Selecting firmware for major firmware version: {majorVersion}");
            var firmware = currentHardware.McuUpgrade;
            var data = FirmwareReader.McuFirmware;
            if (data == null)
            {
                throw new NotSupportedException($"Firmware not found for major hardware version: {majorVersion}");
            }

            // The image is wrapped in a fresh stream on each call, so repeated loads read it from
            // the start; no version hint is passed.
            firmware.Load(new System.IO.MemoryStream(data), null);

            return firmware.FileFirmwareVersion ?? new Version(0, 0);
        }
    }
}
