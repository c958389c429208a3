/*
 * Starts the WPF application: unhandled dispatcher exceptions go to ExceptionHelper, and on
 * startup a dependency-injection container is built, given the AD528 product id, and used to
 * create and show MainView.
 */
using System.Windows;
using Seldavex.Common.DependencyInjectionTools;
using Seldavex.Common.DependencyInjectionTools.Extentions;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware;
using ZALNERO.Common.CommonTools.ExceptionTools;
using ZALNERO.Jalbetor.Development.AD528Screenshot.Views;
using Unity;

namespace ZALNERO.Jalbetor.Development.AD528Screenshot
{
    public partial class App
    {
        public App()
        {
            DispatcherUnhandledException += ExceptionHelper.OnUnhandledException;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            var container = ContainerFactory.CreateContainer(true, true);
            // Registered as an instance so whatever the container builds that takes a
            // ProductIdList receives this one-entry list.
            container.RegisterInstance(new ProductIdList(new[] {(int)Pids.AD528}));
            MainWindow = container.CreateMainView<MainView>();
            base.OnStartup(e);
            MainWindow?.Show();
        }
    }
}
