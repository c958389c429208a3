/*
 * Turns key presses into navigation or value changes on a shortcut control. Return moves forward,
 * Shift+Return moves back, and unmodified arrow or page keys adjust by a step. A consumed key is
 * marked Handled and reported as true; anything else returns false and is left for other handlers.
 */
using System.Windows.Input;

namespace Seldavex.Common.CalibrationUiWpf.Extentions
{
	public static class ShortcutControlExtentions
	{
		public static bool HandlePreviewKeyDown(this IShortcutControl shortcutControl, KeyEventArgs keyEventArgs)
		{
			if (shortcutControl == null)
			{
				return false;
			}

			if (keyEventArgs.Key == Key.Return)
			{
				switch (Keyboard.Modifiers)
				{
					case ModifierKeys.None:
						shortcutControl.Navigate(true);
						keyEventArgs.Handled = true;
						return true;

					case ModifierKeys.Shift:
						shortcutControl.Navigate(false);
						keyEventArgs.Handled = true;
						return true;

					// Other modifier combinations, such as Ctrl+Return, are not consumed.
					default:
						return false;
				}
			}

			var adjustValue = GetAdjustValue(keyEventArgs.Key);
			if (adjustValue == 0)
			{
				return false;
			}

			shortcutControl.AdjustChange(adjustValue);
			keyEventArgs.Handled = true;
			return true;
		}

		private static int GetAdjustValue(Key key)
		{
			// Any held modifier disables adjustment, so Shift+Up yields 0 and is not handled.
			if (Keyboard.Modifiers != ModifierKeys.None)
			{
				return 0;
			}

			switch (key)
			{
				case Key.Right:
					return 1;

				case Key.Left:
					return -1;

				// Up and PageUp give the same coarse step of 10, ten times the Left/Right step.
				case Key.Up:
				case Key.PageUp:
					return 10;

				case Key.Down:
				case Key.PageDown:
					return -10;

				default:
					return 0;
			}
		}
	}
}
