/*
 * Produces a display label for a signal type. Tones and narrowband noise show their frequency,
 * speech signals append the filter text, and fixed noises have constant names.
 */
using System;

using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class SignalTypeExtentions
	{
		public static string GetText(this SignalType signalType, int frequency, string filter)
		{
			switch (signalType)
			{
				case SignalType.Tone:
				case SignalType.OctaveTone:
					// Octave tones read the same as plain tones; for example, 1000 gives "Tone
					// 1000 Hz".
					return $"Tone {frequency} Hz";

				case SignalType.NarrowbandNoise:
					return $"Narrowband noise {frequency} Hz";

				case SignalType.WhiteNoise:
					return "White noise";

				case SignalType.DiscreteRandomNoise:
					// The filter text is appended as given, so an empty filter leaves a trailing
					// space.
					return "Speech noise " + filter;

				case SignalType.DiscreteRandomNoiseILTASS:
					return "Speech noise ILTASS " + filter;

				case SignalType.TenNoise:
					return "TEN noise";

				case SignalType.WhiteNoiseInSpeech:
					return "White noise in speech";

				case SignalType.Speech:
				case SignalType.SpeechStationary:
				case SignalType.SpeechStationarySga:
				case SignalType.SpeechSga:
				case SignalType.SpeechSgaInverted:
				case SignalType.SpeechInverted:
					return "Speech " + filter;

				// With frequency 0 the filter follows the name; otherwise the frequency replaces
				// it, so 500 gives the name then "500 Hz" and the filter is dropped.
				default:
					// Signal types without a text of their own (e.g. a device's warble tone) show
					// their name.
					return frequency == 0 ? $"{signalType} {filter}" : $"{signalType} {frequency} Hz";
			}
		}
	}
}
