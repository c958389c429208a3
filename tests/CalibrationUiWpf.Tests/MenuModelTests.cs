using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Models;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Xunit;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.UsbCommunication;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalibrationUiWpf.Tests
{
    // The menu model (job 1) over the simulated AD528 through 011's JalbetorHardwareModel. The screens of 003 are WPF
    // user controls, which do not load under Mono, so the menu is given screens of this file: each does what a
    // screen does on activation (a measurement on the hardware it is given) and records its calls.
    public class MenuModelTests : IDisposable
    {
        /// <summary>
        /// Set only by the tests that build a model, hence the null check in Dispose.
        /// </summary>
        private JalbetorHardwareModel model;

        public MenuModelTests()
        {
            SimulatedDevice.NoDevice = false;
            SimulatedDevice.LoadAll();
        }

        public void Dispose()
        {
            model?.Disconnect();
            // NoDevice is static; resetting it after each test keeps the device-less setting from
            // reaching the next test.
            SimulatedDevice.NoDevice = false;
        }

        /// <summary>
        /// Polls every 10 ms for up to three seconds, then asserts the condition once more. A
        /// condition that never holds fails the test instead of hanging it, and one that already
        /// holds returns without sleeping.
        /// </summary>
        internal static void WaitUntil(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(3);
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>
        /// Returns only once the model reports a connection, so a menu built on it starts with
        /// connected hardware.
        /// </summary>
        private JalbetorHardwareModel ConnectedAD528()
        {
            model = new JalbetorHardwareModel(new ProductIdList(new[] { 19 }));
            WaitUntil(() => model.IsConnected);
            return model;
        }

        private class Screen : ICalibrationControl
        {
            private readonly string name;

            public Screen(string name)
            {
                this.name = name;
            }

            public List<string> Calls { get; } = new List<string>();
            public IAudiometer Audiometer { get; private set; }
            public bool FailOnActivate { get; set; }

            /// <summary>
            /// The empty default handler lets ChangeValues run even when nothing has subscribed.
            /// </summary>
            public event ValuesChangedDelegate ValuesChanged = () => { };

            public void Activate(IGeneralHardware hardware)
            {
                Calls.Add("Activate");
                // Without a connection no audiometer comes back, as the offline test asserts,
                // hence the null checks here and in Deactivate.
                Audiometer = hardware.CreateMeasurement<IAudiometer>();
                Audiometer?.Start();
                // The failure is thrown after the audiometer has started, so the test can see the
                // menu stop it through Deactivate.
                if (FailOnActivate)
                    throw new InvalidOperationException("screen failed");
            }

            public void Deactivate()
            {
                Calls.Add("Deactivate");
                Audiometer?.Stop();
            }

            public void ChangeValues() => ValuesChanged();

            /// <summary>
            /// The item names the menu lists match these strings.
            /// </summary>
            public override string ToString() => name;
        }

        /// <summary>
        /// A separate type, so the menu can be told that only this screen may be chosen while
        /// disconnected.
        /// </summary>
        private class OfflineScreen : Screen
        {
            public OfflineScreen() : base("Offline")
            {
            }
        }

        private class Group : ICalibrationGroup
        {
            public Group(string name, params ICalibrationControl[] screens)
            {
                Name = name;
                // Each screen is wrapped in a menu item, keeping the given order.
                Controls = screens.Select(screen => new CalibrationControlItem(screen)).ToArray();
            }

            public string Name { get; }
            public IEnumerable<CalibrationControlItem> Controls { get; }
        }

        [Fact]
        public void Menu_ListsGroupsAndScreens_AndChoosingAScreenMovesTheActivationOnTheAD528()
        {
            var standard = new Screen("Standard");
            var transducer = new Screen("Transducer Calibration");
            var attenuators = new Screen("Attenuators");
            // An empty type list: no screen is allowed offline here.
            var menu = new MenuModel(ConnectedAD528(), new Type[0]);
            menu.AddGroups(new Group("Audiometer", standard, transducer), new Group("Test", attenuators));

            Assert.Equal(new[] { "Audiometer", "Test" }, menu.CalibrationGroups.Select(group => group.Name));
            Assert.Equal(new[] { "Standard", "Transducer Calibration", "Attenuators" }, menu.CalibrationControls.Select(item => item.Name));
            // Adding groups selects the first screen and activates it at once.
            Assert.Same(standard, menu.CurrentCalibrationControl);
            Assert.Equal(new[] { "Activate" }, standard.Calls);
            Assert.True(standard.Audiometer.Running);

            // Switching deactivates the previous screen, stopping its audiometer, and activates
            // only the chosen one; the screen between them is never touched.
            menu.CurrentControl = menu.CalibrationControls.Last();

            Assert.Same(attenuators, menu.CurrentCalibrationControl);
            Assert.Equal(new[] { "Activate", "Deactivate" }, standard.Calls);
            Assert.False(standard.Audiometer.Running);
            Assert.Equal(new[] { "Activate" }, attenuators.Calls);
            Assert.True(attenuators.Audiometer.Running);
            Assert.Empty(transducer.Calls);
        }

        [Fact]
        public void Menu_WhileDisconnected_OnlyTheAllowedScreensCanBeChosen()
        {
            SimulatedDevice.NoDevice = true;
            model = new JalbetorHardwareModel(new ProductIdList(new[] { 19 }));
            var connected = new Screen("Standard");
            var offline = new OfflineScreen();
            var menu = new MenuModel(model, new[] { typeof(OfflineScreen) });
            menu.AddGroups(new Group("Audiometer", connected, offline));

            // Without a connection the first screen is not allowed, so nothing is selected or
            // activated.
            Assert.Null(menu.CurrentControl);
            Assert.Empty(connected.Calls);

            menu.CurrentControl = menu.CalibrationControls.Last();

            Assert.Same(offline, menu.CurrentCalibrationControl);
            Assert.Equal(new[] { "Activate" }, offline.Calls);
            // The allowed screen activates, but the unconnected hardware gives it no audiometer.
            Assert.Null(offline.Audiometer);
        }

        [Fact]
        public void Menu_AScreenThatFailsToActivate_IsDeactivatedAndItsMeasurementStopped()
        {
            var standard = new Screen("Standard");
            var failing = new Screen("Patient response") { FailOnActivate = true };
            var menu = new MenuModel(ConnectedAD528(), new Type[0]);
            menu.AddGroups(new Group("Test", standard, failing));

            // The exception from Activate does not reach the test. The menu deactivates the
            // screen, which stops its audiometer, and keeps it current.
            menu.CurrentControl = menu.CalibrationControls.Last();

            Assert.Equal(new[] { "Activate", "Deactivate" }, failing.Calls);
            Assert.False(failing.Audiometer.Running);
            Assert.Same(failing, menu.CurrentCalibrationControl);
        }

        [Fact]
        public void Menu_ValuesChangedMarksTheMenu_AndADisabledCurrentScreenFallsBackToTheFirst()
        {
            var standard = new Screen("Standard");
            var output = new Screen("Output");
            var menu = new MenuModel(ConnectedAD528(), new Type[0]);
            menu.AddGroups(new Group("Hardware", standard, output));
            var changed = new List<string>();
            menu.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
            menu.CurrentControl = menu.CalibrationControls.Last();

            // The current screen's ValuesChanged sets the menu's flag and raises a property change
            // for it.
            output.ChangeValues();

            Assert.True(menu.ValuesChanged);
            Assert.Contains(nameof(MenuModel.ValuesChanged), changed);

            // Disabling Screen disables every item here, and the current screen falls back to the
            // first one.
            menu.EnableControl<Screen>(false);

            Assert.Same(standard, menu.CurrentCalibrationControl);
            Assert.All(menu.CalibrationControls, item => Assert.False(item.IsEnabled));
        }
    }
}
