/*
 * Runs the main form on an STA thread and calls AutoDispose.Cleanup even if the form throws.
 */
using System;
using System.Windows.Forms;
using ZALNERO.Common.Logic.Tools;


namespace ZALNERO.Mars.CalibrationAD226
{
	static class Program
	{

		[STAThread]
		static void Main()
		{
			try
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Application.Run(new MainForm());
			}
			finally
			{
				AutoDispose.Cleanup();
			}
		}
	}
}
