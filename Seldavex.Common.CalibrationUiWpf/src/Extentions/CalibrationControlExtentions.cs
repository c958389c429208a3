/*
 * Builds menu items for calibration controls and shows or hides them by control type or group
 * type. Each control's item keeps the control in its Tag. A dictionary from control to item lets
 * the control-level methods find items by the control's type, while EnableGroup matches menus by
 * the type of their Tag.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Seldavex.Common.CalibrationUiWpf.MenuControl;
using SELDAVEX.Common.UI.Controls;
using ZALNERO.Common.CommonTools.CollectionTools;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class CalibrationControlExtentions
	{
		public static MainMenuItem CreateSubMenuItem(this ICalibrationControl calibrationControl)
		{
			// The header text comes from the control's ToString and wraps within the fixed width
			// of 196.
			return new MainMenuItem
			{
				Header = new TextBlock
				{
					Text = calibrationControl.ToString(),
					TextWrapping = TextWrapping.Wrap
				},
				Tag = calibrationControl,
				IsTabStop = false,
				Width = 196,
				Padding = new Thickness(9, 9, 18, 9)
			};
		}

		public static T FindControl<T>(this IDictionary<ICalibrationControl, MainMenuItem> calibrationControls) where T : ICalibrationControl
		{
			// Returns default (null for reference types) when no key is of type T; with several
			// matches, returns whichever the dictionary enumerates first.
			return calibrationControls.Keys.OfType<T>().FirstOrDefault();
		}

		public static void EnableControl<T>(this IDictionary<ICalibrationControl, MainMenuItem> calibrationControls, bool enabled) where T : ICalibrationControl
		{
			// Every control of type T is affected; hiding collapses the item so it takes no layout
			// space.
			calibrationControls.Keys.OfType<T>().ForEach(control => calibrationControls[control].Visibility = enabled ? Visibility.Visible : Visibility.Collapsed);
		}

		public static void EnableGroup<T>(this IEnumerable<MainMenuItem> mainMenus, bool enabled) where T : ICalibrationGroup
		{
			// Only menus whose Tag is a T, such as a group menu holding its group, change
			// visibility; all others are left as they are.
			mainMenus.Where(control => control.Tag is T).ForEach(control => control.Visibility = enabled ? Visibility.Visible : Visibility.Collapsed);
		}
	}
}
