/*
 * Starts the WPF application by building the upgrade window from a resource, a fixed number and
 * the command-line arguments, then shows that window or shuts down when none is returned.
 * Unhandled dispatcher exceptions are routed to a shared handler from construction onward.
 */
using System.Windows;
using System.Windows.Threading;
using Seldavex.Jalbetor.JalbetorFirmwareUpgrade;
using Seldavex.Jalbetor.FirmwareUpgradeAD528.Properties;
using ZALNERO.Common.CommonTools.ExceptionTools;

namespace Seldavex.Jalbetor.FirmwareUpgradeAD528
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        //--------------------------------------------------------------------------------
        // Constructor
        //
        public App()
        {
            //UGLY: Catch and report any exceptions just before we terminate.
            DispatcherUnhandledException += ExceptionHelper.OnUnhandledException;
        }

        //--------------------------------------------------------------------------------
        // Protected and Override Methods
        //

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The command-line arguments pass straight through to the factory, and a null result
            // means no window should appear.
            MainWindow = UpgradeWindow.Create(global::Seldavex.Jalbetor.FirmwareUpgradeAD528.Properties.Resources.Centurion, 19, e.Args);

            if (MainWindow != null)
            {
                MainWindow.Show();
            }
            else
            {
                // Shutdown is called explicitly because no window was ever opened that could close
                // and end the application.
                Application.Current.Shutdown();
            }
        }
    }
}
