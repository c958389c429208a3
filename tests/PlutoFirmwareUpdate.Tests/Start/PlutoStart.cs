using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace PlutoFirmwareUpdate.Tests
{
    // Runs PlutoFirmwareUpdate.exe's Main (from this folder) with this process's own command line, so it sees the
    // arguments as when started itself. Each window it opens is written to the output and closed: a message box
    // as "MessageBox: <text>" (read from Mono's message box form), a form by its type name.
    static class PlutoStart
    {
        [STAThread]
        static void Main()
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    var text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Console.WriteLine(text != null ? "MessageBox: " + text.GetValue(form) : form.GetType().Name);
                    form.Close();
                }
            };
            timer.Start();
            var exe = Assembly.LoadFrom(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(PlutoStart).Assembly.Location), "PlutoFirmwareUpdate.exe"));
            exe.EntryPoint.Invoke(null, null);
        }
    }
}
