/*
 * Groups the attenuator, auxiliary and real-time clock test pages under "TEST" in the main form's
 * list, yielding them in that order; each page is created once per group instance.
 */
using System.Collections.Generic;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Common.UI.CalibrationUi.Auxiliary;

namespace ZALNERO.Mars.CalibrationAD226.Test
{
	class TestGroup : ICalibrationGroup
	{
		public IEnumerable<ICalibrationControl> Controls
		{
			get
			{
				yield return attenuatorTest;
				yield return auxiliaryTest;
				yield return realTimeClock;
				yield break;
			}
		}

		public override string ToString()
		{
			return "TEST";
		}

		private readonly AttenuatorTest attenuatorTest = new AttenuatorTest();
		private readonly AuxiliaryTest auxiliaryTest = new AuxiliaryTest();
		private readonly RealTimeClock realTimeClock = new RealTimeClock();
	}

}
