// Part of the stand-in for the maker's audiometer standards engine: the small standards table it comes with.
// Reference levels (Spl, dB SPL at 0 dB HL) for tones are the published reference equivalent threshold sound
// pressure levels of the earphones (ISO 389-1, ANSI S3.6); narrow band noise adds the effective masking corrections
// (ISO 389-4, ANSI S3.6); speech is 12.5 dB above the 1 kHz tone level under ANSI S3.6 and 20 dB SPL under IEC.
// The free field line holds the binaural free field thresholds at frontal incidence (ISO 389-7). Maximum levels
// (MaxHl, dB HL) are those of a diagnostic audiometer's earphone and free field outputs. The earphones are
// calibrated with their linearizing filter, the free field with the peaked one; speech without a filter.
namespace ZALNERO.Common.AudiometerCore.Calibration
{
    internal static class StandardTable
    {
        public const string Xml = @"<AudiometerStandard>
  <ToneStandard>ANSI</ToneStandard>
  <ToneStandard>IEC</ToneStandard>
  <SpeechStandard>ANSI</SpeechStandard>
  <SpeechStandard>IEC</SpeechStandard>
  <Transducer Type='TDH39' ExtendedRange='Enabled' SpeechReserve='10'>
    <Values Signal='Tone Warble' Filter='Linearized' Hz='125 250 500 750 1000 1500 2000 3000 4000 6000 8000' Spl='45 25.5 11.5 7.5 7 6.5 9 10 9.5 15.5 13' MaxHl='70 90 110 120 120 120 120 120 120 110 100'/>
    <Values Signal='Narrow' Filter='Linearized' Hz='125 250 500 750 1000 1500 2000 3000 4000 6000 8000' Spl='49 29.5 15.5 12.5 13 12.5 15 16 14.5 20.5 18' MaxHl='60 80 100 100 100 100 100 100 100 90 80'/>
    <Values Signal='Speech' Standard='ANSI' Hz='0' Spl='19.5' MaxHl='100'/>
    <Values Signal='Speech' Standard='IEC' Hz='0' Spl='20' MaxHl='100'/>
  </Transducer>
  <Transducer Type='DD45' ExtendedRange='Enabled' SpeechReserve='10'>
    <Values Signal='Tone Warble' Filter='Linearized' Hz='125 250 500 750 1000 1500 2000 3000 4000 6000 8000' Spl='47.5 27 13 6.5 6 8 8 8 9 20.5 12' MaxHl='70 90 110 120 120 120 120 120 120 110 100'/>
    <Values Signal='Narrow' Filter='Linearized' Hz='125 250 500 750 1000 1500 2000 3000 4000 6000 8000' Spl='51.5 31 17 11.5 12 14 14 14 14 25.5 17' MaxHl='60 80 100 100 100 100 100 100 100 90 80'/>
    <Values Signal='Speech' Standard='ANSI' Hz='0' Spl='18.5' MaxHl='100'/>
    <Values Signal='Speech' Standard='IEC' Hz='0' Spl='20' MaxHl='100'/>
  </Transducer>
  <Transducer Type='FreeFieldLine'>
    <Values Signal='Tone Warble' Filter='Peaked' Hz='125 250 500 750 1000 1500 2000 3000 4000 6000 8000' Spl='22.1 11.4 4.4 2.4 2.4 2.4 -1.3 -5.8 -5.4 4.3 12.6' MaxHl='60 75 90 90 90 90 90 90 85 80 70'/>
  </Transducer>
</AudiometerStandard>";
    }
}
