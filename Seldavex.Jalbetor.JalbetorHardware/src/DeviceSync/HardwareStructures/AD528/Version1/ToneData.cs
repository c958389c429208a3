/*
 * Version 1 tone results as 20 inline blocks in fixed order: HL, MCL and UCL sets for phone and
 * for insert, two bone HL sets, then HL, MCL and UCL for unaided and for aided free field, then
 * six binaural blocks in the same pattern. Pack=2 caps alignment at two bytes. Field order is byte
 * order, so moving or inserting a field shifts every later block.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Seldavex.Jalbetor.JalbetorHardware.DeviceSync.HardwareStructures.AD528.Version1
{
   [StructLayout(LayoutKind.Sequential, Pack = 2)]
    [SuppressMessage("ReSharper", "NotAccessedField.Global")]
    internal struct ToneData
    {
        public readonly AudThresholds PhoneHl;
        public readonly AudThresholds PhoneMcl;
        public readonly AudThresholds PhoneUcl;

        public readonly AudThresholds InsertHl;
        public readonly AudThresholds InsertMcl;
        public readonly AudThresholds InsertUcl;

        public readonly AudThresholds BoneHl;

        public readonly AudThresholds BoneForeheadHl;

        public readonly AudThresholds FreeFieldHl;
        public readonly AudThresholds FreeFieldMcl;
        public readonly AudThresholds FreeFieldUcl;

        public readonly AudThresholds FreeFieldHlAided;
        public readonly AudThresholds FreeFieldMclAided;
        public readonly AudThresholds FreeFieldUclAided;

        /// <summary>
        /// Binaural blocks carry their own signal, presentation and transducer bytes, unlike the
        /// AudThresholds sets above them.
        /// </summary>
        public readonly BinauralAudThreshold FreeFieldHlBinaural;
        public readonly BinauralAudThreshold FreeFieldMclBinaural;
        public readonly BinauralAudThreshold FreeFieldUCLBinaural;

        public readonly BinauralAudThreshold FreeFieldHLAidedBinaural;
        public readonly BinauralAudThreshold FreeFieldMclAidedBinaural;
        public readonly BinauralAudThreshold FreeFieldUclAidedBinaural;
    }
}
