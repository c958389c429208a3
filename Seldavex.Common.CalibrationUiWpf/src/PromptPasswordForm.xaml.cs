/*
 * Asks for a password and sets DialogResult to whether it is accepted. The entered text is
 * compared only by its string hash code, against the code given to the constructor or a shared
 * static code.
 */
using System;
using System.Windows;

namespace Seldavex.Common.CalibrationUiWpf
{
    /// <summary>Prompts for a password.</summary>
    public partial class PromptPasswordWindow : Window
    {
        private static readonly int GlobalPasswordCode = "MASTER_PASSWORD_PLACEHOLDER".GetHashCode();

        private readonly int passwordCode;

        /// <summary>Initializes a new instance of the PromptPasswordWindow class.</summary>
        public PromptPasswordWindow(int passwordCode)
        {
            this.passwordCode = passwordCode;
            InitializeComponent();
        }

        /// <summary>Handles the OK button click.</summary>
        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            int enteredCode = textBoxPassword.Text.GetHashCode();

            // Assigning DialogResult closes a window shown with ShowDialog, so a rejected entry
            // also ends the prompt after the message.
            DialogResult = PasswordOk(passwordCode, enteredCode);
        }

        internal static bool PasswordOk(int passwordCode, int enteredCode)
        {
            // A code of 0 turns the check off, so any input is accepted.
            if (passwordCode == 0)
            {
                return true; 
            }
            if (GlobalPasswordCode == enteredCode)
            {
                return true; 
            }
            if (enteredCode == passwordCode)
            {
                return true;
            }

            MessageBoxMaster.Show(Properties.Resources.InvalidPassword, "", MessageBoxButton.OK, MessageBoxImage.None);
            return false;
        }

        private void PromptPasswordForm_Load(object sender, EventArgs e)
        {
            textBoxPassword.Focus();
        }
    }
}
