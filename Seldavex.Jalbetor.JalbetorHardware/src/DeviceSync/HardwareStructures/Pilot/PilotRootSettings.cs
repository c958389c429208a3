/*
 * Pilot settings image of 62 bytes: a header, a version, a pad, then the user, pilot, audio and
 * date-time blocks, and a trailing CRC at offset 58.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.Pilot
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct PilotRootSettings
    {
        public uint Header;
        public byte Version;
        /// <summary>
        /// Align makes User start at offset 6, so the four blocks fall at offsets 6, 16, 32 and 52.
        /// </summary>
        public byte Align;
        public UserSettings User;
        public PilotSettings Pilot;
        public AudioSettings Audio;
        public DateTimeSettings DateTime;
        public int CRC;
    }
}
