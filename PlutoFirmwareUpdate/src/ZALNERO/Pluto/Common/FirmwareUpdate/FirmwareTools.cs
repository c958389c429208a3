/*
 * Supplies the embedded firmware image and formats versions for display. The image is copied into
 * a single MemoryStream once and shared by every caller. DetectedHardware lazily passes through
 * every device PlutoHardware.FindDevices produces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZALNERO.Common.CodeDownloader;
using ZALNERO.Common.CodeDownloader.Pluto;
using ZALNERO.Pluto.Common.FirmwareUpdate.Properties;

namespace ZALNERO.Pluto.Common.FirmwareUpdate
{
    static class FirmwareTools
    {
        /// <summary>
        /// Holds the firmware stream
        /// </summary>
        private static readonly Stream embeddedFirmware;

        static FirmwareTools()
        {
            embeddedFirmware = new MemoryStream(Resources.AS608v2);
        }

        internal static Stream EmbeddedFirmware
        {
            get
            {
                // Every caller gets the same stream rewound to 0, so a second user moves the
                // position for the first.
                embeddedFirmware.Position = 0;
                return embeddedFirmware;
            }
        }

        /// <summary>
        /// Return a firmware version string
        /// </summary>
        internal static string GetVersion(Version version)
        {
            // Unset Version parts are -1. Version(2, 7) gives "2.07", and Version(2, 7, 12, 345)
            // gives "2.07.0012.0345"; null gives "Unknown".
            if (version == null || version.Major == -1)
                return "Unknown";
            string buf = string.Format("{0}", version.Major);
            if (version.Minor != -1)
            {
                buf += string.Format(".{0:00}", version.Minor);
                if (version.Build != -1)
                {
                    buf += string.Format(".{0:0000}", version.Build);
                    if (version.Revision != -1)
                    {
                        buf += string.Format(".{0:0000}", version.Revision);
                    }
                }
            }
            return buf;
        }

        /// <summary>
        /// Returns a list of all IHardware attached to the system.
        /// </summary>
        internal static IEnumerable<IHardware> DetectedHardware
        {
            get
            {
                // Nothing is filtered here, so devices whose Detected is false are yielded too.
                foreach (IHardware hardware in PlutoHardware.FindDevices())
                    yield return hardware;
            }
        }
    }
}
