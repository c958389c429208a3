using System;

using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class FilterTypeExtentions
	{
		/// <summary>
		/// linearized only matters for C; Middle and A always give an empty text, and unlisted
		/// values throw.
		/// </summary>
		public static string GetText(this FilterType filterType, bool linearized)
		{
			switch (filterType)
			{
				case FilterType.Middle:
				case FilterType.A:
					return "";

				case FilterType.C:
					return linearized ? "Non-linear" : "";

				case FilterType.ADF:
					return "Equ.FF.";

				default:
					throw new ArgumentException();
			}
		}
	}
}
