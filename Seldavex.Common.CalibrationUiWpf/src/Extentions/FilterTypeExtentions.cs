using System;

using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class FilterTypeExtentions
	{
		/// <summary>
		/// linearized only matters for C; Middle, A and Off always give an empty text, and other
		/// filters their name.
		/// </summary>
		public static string GetText(this FilterType filterType, bool linearized)
		{
			switch (filterType)
			{
				case FilterType.Middle:
				case FilterType.A:
				case FilterType.Off:
					return "";

				case FilterType.C:
					return linearized ? "Non-linear" : "";

				case FilterType.ADF:
					return "Equ.FF.";

				default:
					return filterType.ToString();
			}
		}
	}
}
