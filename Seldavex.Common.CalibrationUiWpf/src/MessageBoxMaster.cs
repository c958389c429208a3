/*
 * Maps WPF MessageBox button and icon values to the dialog manager's own types and opens dialogs
 * through it. DialogManager must be set before any method is used. Show and ShowCustom keep the
 * dialog in a shared list while it is shown, and ShowCustomModeless keeps it there until its event
 * is set, so CloseAll can close it from elsewhere. The splash methods keep a dialog open while
 * work runs or a property changes and update its text. The list is shared across threads and is
 * only touched under its own lock.
 */
using SELDAVEX.Common.UI.Contracts;
using SELDAVEX.Common.UI.Resources;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Seldavex.Common.CalibrationUiWpf
{
    public static class MessageBoxMaster
    {
        /// <summary>
        /// Write-only from outside; every method reads it, so it has to be assigned before the
        /// first dialog.
        /// </summary>
        public static IDialogManager DialogManager { private get; set; }

        /// <summary>
        /// Tracks the open dialogs so CloseAll can close them; it is touched from several threads,
        /// so it is only used under its own lock.
        /// </summary>
        private static readonly List<IDialog> dialogList = new List<IDialog>(); 
        public static MessageBoxResult Show(string message, string caption = "",
            MessageBoxButton dialogButtons = MessageBoxButton.OK, MessageBoxImage dialogIcon = MessageBoxImage.None)
        {
            var dialog = DialogManager
                .CreateMessageDialog(message, caption, ConvertButtons(dialogButtons), ConvertIcon(dialogIcon));
            // Listed before Show and removed after it returns, so CloseAll reaches the dialog only
            // while it is open.
            lock (dialogList) dialogList.Add(dialog);
            var result = dialog.Show();
            lock (dialogList) dialogList.Remove(dialog);
            return result;
        }

        /// <summary>
        /// The dialog is returned without being shown or listed, so CloseAll does not reach it; a
        /// null button value gives a dialog with DialogButtons.No.
        /// </summary>
        public static IMessageDialog CreateMessageDialog(string message, string caption = "",
            MessageBoxButton? dialogButtons = MessageBoxButton.OK, MessageBoxImage dialogIcon = MessageBoxImage.None)
        {
            return DialogManager
                .CreateMessageDialog(message, caption, ConvertButtons(dialogButtons), ConvertIcon(dialogIcon));
        }
        public static MessageBoxResult ShowCustom(UIElement content, string caption = "",
            MessageBoxButton dialogButtons = MessageBoxButton.OK, MessageBoxImage dialogIcon = MessageBoxImage.None)
        {
            var dialog = DialogManager
                .CreateCustomContentDialog(content, caption, ConvertButtons(dialogButtons), ConvertIcon(dialogIcon));
            lock (dialogList) dialogList.Add(dialog);
            var result = dialog.Show();
            lock (dialogList) dialogList.Remove(dialog);
            return result;
        }

        /// <summary>
        /// Returns at once; the dialog is shown on a worker thread and closed once closeEvent is
        /// set.
        /// </summary>
        public static void ShowCustomModeless(UIElement content,
            ManualResetEvent closeEvent,
            string caption = "", MessageBoxImage dialogIcon = MessageBoxImage.None)
        {
            // Created before either task starts, so the closing task always has the dialog, even
            // when the event is already set.
            IMessageDialog dialog = DialogManager.CreateCustomContentDialog(content, caption, DialogButtons.No, DialogIcon.None, MessageBoxResult.None);
            lock (dialogList) dialogList.Add(dialog);
            // Show and the wait for closeEvent run on separate pool tasks, so neither blocks the
            // caller.
            Task.Run(() =>
            {
                dialog.Show();
            });

            Task.Run(() =>
            {
                closeEvent.WaitOne();
                // Removed before Close, so a CloseAll running at the same time does not also close
                // it from the list.
                lock (dialogList) dialogList.Remove(dialog);

                dialog.Close();
            });
        }
        public static void ShowSplash<T>(Action<DynamicMessageDialog, T> backgroundAction, T argument, string message, string caption = "")
        {
            var dialog = new DynamicMessageDialog(DialogManager, message, caption, ConvertButtons(null), ConvertIcon(MessageBoxImage.Asterisk));
            // Created and started before dialog.Show, so the work runs while the dialog is up; the
            // finally block closes the dialog even when the action throws, so Show returns.
            var task = new Task(() =>
            {
                try
                {
                    backgroundAction(dialog, argument);
                }
                finally
                {
                    dialog.Close();
                }
            });
            task.Start();
            dialog.Show();
            // Rethrows what the background action threw, so the caller does not take it for done.
            task.GetAwaiter().GetResult();
        }

        public static void ShowSplashProgress(INotifyPropertyChanged notifyPropertyChanged, Expression<Func<double>> expressionPropertyGetter, Func<double, string> messageFunc, string caption = "")
        {
            // The first text is built from the property's current value by compiling and calling
            // the getter once.
            var dialog = new DynamicMessageDialog(DialogManager, messageFunc(expressionPropertyGetter.Compile()()), caption, ConvertButtons(null), ConvertIcon(MessageBoxImage.Asterisk));
            // Each change of the watched property rebuilds the text and passes it to Message,
            // which queues the update on the dialog's dispatcher.
            notifyPropertyChanged.Subscribe(expressionPropertyGetter, value => dialog.Message = messageFunc(value), false);
            // The dialog is closed from this subscription, not from this method, which only shows
            // it.
            notifyPropertyChanged.Subscribe(expressionPropertyGetter, 1, dialog.Close, true);
            // This dialog is not added to the list, so CloseAll does not close it.
            dialog.Show();
        }

        public static bool IsMessageBoxOpen { get; set; }

        public static void CloseAll()
        {
            IDialog[] dialogs;
            // Copied and cleared under the lock, then closed outside it, so Close calls run
            // without the lock held.
            lock (dialogList)
            {
                dialogs = dialogList.ToArray();
                dialogList.Clear();
            }
            foreach (var dialog in dialogs)
            {
                dialog.Close();
            }
        }

        private static DialogButtons ConvertButtons(MessageBoxButton? messageBoxButton)
        {
            // Null means no button choice; the splash dialogs pass null and get DialogButtons.No.
            if (messageBoxButton == null)
                return DialogButtons.No;
            switch (messageBoxButton.Value)
            {
                case MessageBoxButton.OK:
                    return DialogButtons.OK;
                case MessageBoxButton.OKCancel:
                    return DialogButtons.OKCancel;
                case MessageBoxButton.YesNo:
                    return DialogButtons.YesNo;
                case MessageBoxButton.YesNoCancel:
                    return DialogButtons.YesNoCancel;
                default:
                    // Any other button value throws.
                    throw new ArgumentOutOfRangeException("messageBoxButton");
            }
        }
        private static DialogIcon ConvertIcon(MessageBoxImage messageBoxImage)
        {
            switch (messageBoxImage)
            {
                case MessageBoxImage.None:
                    return DialogIcon.None;
                case MessageBoxImage.Asterisk:
                    return DialogIcon.Asterisk;
                case MessageBoxImage.Question:
                    return DialogIcon.Question;
                case MessageBoxImage.Exclamation:
                    return DialogIcon.Exclamation;
                case MessageBoxImage.Hand:
                    return DialogIcon.Hand;
                default:
                    // Any other icon value throws.
                    throw new ArgumentOutOfRangeException("messageBoxImage");
            }
        }
    }
}
