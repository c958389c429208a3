/*
 * Entry point that prepares AutoDispose and the Windows Forms rendering defaults, then runs Form1
 * on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;
using ZALNERO.Common.Logic.Tools;

namespace FirmwareUpdateAD226
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia dla aplikacji.
        /// </summary>
        [STAThread]
        static void Main()
        {
            AutoDispose.InitializeAutoDispose();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
