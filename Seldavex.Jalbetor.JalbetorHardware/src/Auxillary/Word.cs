using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    /// <summary>
    /// A Word containing discriptions of objects present in menu structure.
    /// Each instance of the object is characterized by a FileIndex entry
    /// word which contain the information necessary to retrievev that
    /// objects information. Each instance of the object is characterized
    /// by a word which contains the information necessary to retrieve the
    /// files that describe the object's representation, annunciation and
    /// presentation level.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Word
    {
        /// <summary>
        /// Zero based index of the group containing the picture for menu items.
        /// </summary>
        public byte PictureGroup;

        /// <summary>
        /// Zero based index of the Icon picture used to represent menu items.
        /// </summary>
        public byte PictureIndex;

        /// <summary>
        /// Value in dB the speech is attenuated when this menu item is displayed. This menu item must specify a sound.
        /// </summary>
        /// <remarks>
        /// This value can vary between -16dB and 0 is attenuated. -16dB is the maximum supported by the DPL633
        /// </remarks>
        public sbyte Level;
        /// <summary>
        /// Padding byte that aligns the two uint fields that follow.
        /// </summary>
        public byte Dummy;

        /// <summary>
        /// Offset in bytes from the begining of the index file to where the wav file begins in the same file.
        /// If it has either this item has a snhtetic speech presentaion item or it contains no sound, then the 
        /// it is set to 0xFFFFFFFF.
        /// </summary>
        public uint SoundOffset;

        /// <summary>
        /// The number of bytes in the wav file.
        /// </summary>
        public uint SoundLength;
    }
}
