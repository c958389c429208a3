// The AD226 calibration tool (002) on the simulated AD226: its MainForm driven through its own handlers, message boxes
// answered through ZALNERO.Common.UI.MessageBox.Handler and file dialogs through their own controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ZALNERO.Common.UI.CalibrationUi;
using ZALNERO.Mars.CalibrationAD226;
using ZALNERO.Mars.Hardware;
using UiMessageBox = ZALNERO.Common.UI.MessageBox;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MarsCalibration.Tests
{
    /// <summary>One run of the program: its main window, shown, on its own simulated device.</summary>
    sealed class Session : IDisposable
    {
        /// <summary>
        /// Created along with the session and shown by the constructor, so every property and
        /// helper below works on an open window.
        /// </summary>
        public readonly MainForm Form = new MainForm();
        public readonly List<string> Shown = new List<string>();
        /// <summary>
        /// This value is returned by every message box that the handler catches; tests set it
        /// before the action that asks a question.
        /// </summary>
        public DialogResult Answer = DialogResult.OK;

        public Session()
        {
            // The handler is static, so disabling parallel tests above keeps two sessions from
            // replacing each other's handler; Dispose resets it to null.
            UiMessageBox.Handler = (text, caption, buttons, icon) =>
            {
                Shown.Add(text);
                return Answer;
            };
            Form.Show();
            // Lets pending window messages, such as loading and layout, run before a test acts on
            // the form.
            Application.DoEvents();
        }

        /// <summary>
        /// These properties read private fields by name through Get, so renaming those fields
        /// breaks them only at run time.
        /// </summary>
        public MarsHardware Device => Get<MarsHardware>(Form, "hardware");
        public MainControl Main => Get<MainControl>(Form, "mainControl");
        public bool Changed => Form.Text.EndsWith("*");

        /// <summary>Chooses a page in the left-hand menu and returns it.</summary>
        public T Open<T>(string caption) where T : class
        {
            Dictionary<ICalibrationControl, RadioButton> pages = Get<Dictionary<ICalibrationControl, RadioButton>>(Form, "calibrationControls");
            // Single throws if no page, or more than one page, has a ToString equal to the
            // caption.
            KeyValuePair<ICalibrationControl, RadioButton> page = pages.Single(p => p.Key.ToString() == caption);
            page.Value.Checked = true;
            Application.DoEvents();
            // The result is null when the chosen page is not a T.
            return page.Key as T;
        }

        public void OpenMain()
        {
            Get<RadioButton>(Form, "radioButtonMain").Checked = true;
        }

        public static T Get<T>(object owner, string field)
        {
            // Walks up through the base types because GetField does not return private fields
            // declared in a base class.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (info != null)
                {
                    return (T)info.GetValue(owner);
                }
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>Calls a handler of a form or control as its event would.</summary>
        public static void Click(object owner, string handler)
        {
            // Only non-public instance methods of the runtime type are found; otherwise GetMethod
            // gives null and Invoke throws.
            owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Runs action, which opens a file dialog, and answers that dialog with path.</summary>
        public static void AnswerFileDialog(string path, Action action)
        {
            // The last open form is remembered, so the timer can tell when a new form (the dialog)
            // has opened.
            Form before = Application.OpenForms.Cast<Form>().LastOrDefault();
            // A Windows Forms timer ticks on the UI thread, so it keeps checking every 200 ms
            // while the modal dialog pumps messages inside action.
            Timer timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault();
                if (dialog == null || dialog == before)
                {
                    return;
                }
                timer.Stop();
                List<Control> controls = All(dialog).ToList();
                controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
            };
            timer.Start();
            action();
            timer.Dispose();
        }

        static IEnumerable<Control> All(Control parent)
        {
            // Returns each control before its descendants, depth first.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public void Dispose()
        {
            // Set to No first, so a question asked while the form closes is answered No.
            Answer = DialogResult.No;
            Form.Close();
            Form.Dispose();
            UiMessageBox.Handler = null;
        }
    }
}
