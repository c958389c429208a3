using System.Linq;
using System.Windows;
using System.Windows.Data;

using Seldavex.Common.CalibrationUiWpf.MenuControl;
using SELDAVEX.Common.UI.Controls;
using ZALNERO.Common.CommonTools.CollectionTools;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class CalibrationGroupExtentions
	{
		public static MainMenuItem CreateMenu(this ICalibrationGroup calibrationGroup)
		{
			var masterMenu = new MainMenuItem { Header = calibrationGroup.Name, Tag = calibrationGroup };
			// Entries that are null or have no calibration control are skipped, so every sub-item
			// Tag is a menu item with a control, the item MenuModel selects and MenuViewModel finds.
			masterMenu.Items.AddRange(
				calibrationGroup.Controls
					.Where(controlItem => controlItem?.CalibrationControl != null)
					.Select(controlItem =>
					{
						// The entry can be chosen while its item is enabled.
						var menuItem = new MainMenuItem { Header = controlItem.Name, Tag = controlItem };
						menuItem.SetBinding(UIElement.IsEnabledProperty, new Binding(nameof(controlItem.IsEnabled)) { Source = controlItem });
						return menuItem;
					}));
			return masterMenu;
		}
	}
}
