/*
 * Maps each input transducer to the ushort code the device uses to select it; any input not added
 * maps to 0.
 */
using ZALNERO.Common.CommonTools.ConvertTools;
using ZALNERO.Common.GeneralHardware.HitRem;

namespace Seldavex.Jalbetor.JalbetorHardware.Calibration
{
	class MicrophoneConverter : SingleConverter<InputTransducer, ushort>
	{
		public MicrophoneConverter()
		{
			Add(InputTransducer.PreciseOaeMicrophone, 3);
			Add(InputTransducer.ProbeMicrophone, 2);
			Add(InputTransducer.AdditionalInput, 4);
			Add(InputTransducer.OutputTester, 5);
			DefaultT2 = 0;
		}
	}
}
