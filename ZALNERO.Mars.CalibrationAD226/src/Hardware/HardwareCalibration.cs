/*
 * Puts one output calibration control into the "Hardware" group that the main form lists; the
 * control is created once per group instance and yielded from Controls.
 */
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.UI.CalibrationUi.Hardware;
using ZALNERO.Common.UI.CalibrationUi;

namespace ZALNERO.Mars.CalibrationAD226.Hardware
{
	internal class HardwareCalibration : ICalibrationGroup
	{
		public IEnumerable<ICalibrationControl> Controls
		{
			get
			{
				yield return outputCalibration;
				yield break;
			}
		}

		public override string ToString()
		{
			return "Hardware";
		}

		private readonly OutputCalibrationNoThd outputCalibration = new OutputCalibrationNoThd();
	}
}
