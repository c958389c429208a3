/*
 * Builds a resolver that wraps each transducer type together with a function giving its display
 * name from the given transducer information.
 */
using System;

using ZALNERO.Common.CommonWpfTools.Wrappers;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class AudiometerTransducerInformationExtentions
	{
		public static Func<TransducerType, EnumValueWrapper<TransducerType>> CreateResolver(this ITransducerInformation transducerInformation)
		{
			// The information is captured now but only queried later; when it is null, the name
			// function yields null.
			return type => EnumValueWrapper<TransducerType>.Create(type, transducerType => transducerInformation?.GetFullName(transducerType));
		}
	}
}
