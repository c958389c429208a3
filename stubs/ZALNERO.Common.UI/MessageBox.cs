// Stand-in for ZALNERO.Common.UI.MessageBox (the maker's WinForms message box): shows the standard box.
// A test sets Handler to see what is shown and to answer it without a modal window.
using System;
using System.Windows.Forms;

namespace ZALNERO.Common.UI
{
    public static class MessageBox
    {
        public static Func<string, string, MessageBoxButtons, MessageBoxIcon, DialogResult> Handler;

        public static DialogResult Show(string text)
        {
            return Show(text, string.Empty);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Handler != null ? Handler(text, caption, buttons, icon)
                : System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
