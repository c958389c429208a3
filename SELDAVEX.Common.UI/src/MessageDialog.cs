/*
 * Shows a modal message box built from WPF elements and waits for the user's choice. Show and
 * Close both run their work through the owner window's dispatcher, so the window, result and
 * closed flag are only touched on the owner's thread. Each Show builds a fresh window through
 * CreateWindow. CreateWindow maps the button set and icon enums to buttons and a system icon. Show
 * then blocks in ShowDialog until a button or Close ends it. Close before Show makes Show return
 * None at once. Close during Show ends the open window, and the result stays None unless a button
 * set it.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SELDAVEX.Common.UI.Contracts;

namespace SELDAVEX.Common.UI
{
    /// <summary>
    /// A modal dialog over the owner window: the content, an icon on its left and a row of buttons
    /// below. Its window is built when it is shown, on the owner's thread.
    /// </summary>
    internal class MessageDialog : IMessageDialog
    {
        /// <summary>
        /// Its dispatcher runs every step. Once the owner's window handle exists, it also becomes
        /// the dialog's owner.
        /// </summary>
        private readonly Window owner;
        /// <summary>
        /// Called anew in each CreateWindow, so every Show gets fresh elements. A WPF element can
        /// have only one parent, so one element could not sit in two windows.
        /// </summary>
        private readonly Func<UIElement> content;
        private readonly string caption;
        private readonly DialogButtons dialogButtons;
        private readonly DialogIcon dialogIcon;
        /// <summary>
        /// The button whose result equals this one becomes the default (Enter) button. A value that
        /// matches no button leaves no button as default.
        /// </summary>
        private readonly MessageBoxResult defaultResult;
        /// <summary>
        /// Non-null only while ShowDialog runs, so Close only closes something then.
        /// </summary>
        private Window window;
        /// <summary>
        /// Set by a button click. It stays None when the window is closed another way.
        /// </summary>
        private MessageBoxResult result;
        /// <summary>
        /// Once set it is never cleared, so every later Show returns None without showing anything.
        /// </summary>
        private bool closed;

        public MessageDialog(Window owner, Func<UIElement> content, string caption, DialogButtons dialogButtons, DialogIcon dialogIcon,
            MessageBoxResult defaultResult)
        {
            this.owner = owner;
            this.content = content;
            this.caption = caption;
            this.dialogButtons = dialogButtons;
            this.dialogIcon = dialogIcon;
            this.defaultResult = defaultResult;
        }

        /// <summary>
        /// Blocks the caller until the dialog is closed, because Dispatcher.Invoke waits for
        /// ShowDialog's nested message loop to end.
        /// </summary>
        public MessageBoxResult Show()
        {
            return owner.Dispatcher.Invoke(() =>
            {
                // Closed before it was shown: nothing to show.
                if (closed)
                {
                    return MessageBoxResult.None;
                }

                // Reset so that a second Show does not return the previous click.
                result = MessageBoxResult.None;
                window = CreateWindow();
                window.ShowDialog();
                // Cleared so that a later Close does not act on a window that is already closed.
                window = null;
                return result;
            });
        }

        /// <summary>
        /// Because closed is set first, a Show queued behind this call on the dispatcher also
        /// returns None.
        /// </summary>
        public void Close()
        {
            owner.Dispatcher.Invoke(() =>
            {
                closed = true;
                // Closing the window ends ShowDialog in Show. Show then returns the current
                // result, which is None unless a button was clicked.
                window?.Close();
            });
        }

        private Window CreateWindow()
        {
            var buttonPanel = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            // Buttons appear left to right in the order GetButtonResults gives, and the row is
            // right-aligned. For example, YesNoCancel gives Yes, No, Cancel, each captioned with
            // its enum name.
            foreach (var buttonResult in GetButtonResults(dialogButtons))
            {
                // IsCancel lets Escape press the Cancel button. OK and YesNo dialogs have no
                // Cancel button, so Escape does not answer them.
                var button = new Button
                {
                    Content = buttonResult.ToString(),
                    MinWidth = 75,
                    Margin = new Thickness(8, 12, 0, 0),
                    IsDefault = buttonResult == defaultResult,
                    IsCancel = buttonResult == MessageBoxResult.Cancel
                };
                // The handler captures this loop pass's buttonResult. It uses the window field,
                // which is set whenever a click can happen.
                button.Click += (sender, args) =>
                {
                    result = buttonResult;
                    window.Close();
                };
                buttonPanel.Children.Add(button);
            }

            var panel = new DockPanel { Margin = new Thickness(12) };
            // The button row is docked first, so it takes the bottom. The content, added last,
            // fills the space the DockPanel leaves over.
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);
            // GetIcon gives null for None or any unlisted value, and then no image is added.
            var icon = GetIcon(dialogIcon);
            if (icon != null)
            {
                // The GDI icon handle is turned into a WPF bitmap and drawn at 32 by 32.
                var image = new System.Windows.Controls.Image
                {
                    Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions()),
                    Width = 32,
                    Height = 32,
                    Margin = new Thickness(0, 0, 12, 0),
                    VerticalAlignment = VerticalAlignment.Top
                };
                DockPanel.SetDock(image, Dock.Left);
                panel.Children.Add(image);
            }

            panel.Children.Add(content());

            var dialog = new Window
            {
                Title = caption,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };

            // A window can own the dialog only once it has been shown.
            if (new WindowInteropHelper(owner).Handle != IntPtr.Zero)
            {
                // If the owner has no window handle yet, the dialog keeps CenterScreen and has no
                // owner.
                dialog.Owner = owner;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            return dialog;
        }

        /// <summary>
        /// Any other value gives no buttons. Then only Close or the title bar's close box can end
        /// the dialog, and Show returns None.
        /// </summary>
        private static MessageBoxResult[] GetButtonResults(DialogButtons buttons)
        {
            switch (buttons)
            {
                case DialogButtons.OK:
                    return new[] { MessageBoxResult.OK };
                case DialogButtons.OKCancel:
                    return new[] { MessageBoxResult.OK, MessageBoxResult.Cancel };
                case DialogButtons.YesNo:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No };
                case DialogButtons.YesNoCancel:
                    return new[] { MessageBoxResult.Yes, MessageBoxResult.No, MessageBoxResult.Cancel };
                default:
                    return new MessageBoxResult[0];
            }
        }

        /// <summary>
        /// Uses the System.Drawing system icons. A value that is not listed gives null, so no image
        /// is shown.
        /// </summary>
        private static Icon GetIcon(DialogIcon icon)
        {
            switch (icon)
            {
                case DialogIcon.Hand:
                    return SystemIcons.Hand;
                case DialogIcon.Question:
                    return SystemIcons.Question;
                case DialogIcon.Exclamation:
                    return SystemIcons.Exclamation;
                case DialogIcon.Asterisk:
                    return SystemIcons.Asterisk;
                default:
                    return null;
            }
        }
    }
}
