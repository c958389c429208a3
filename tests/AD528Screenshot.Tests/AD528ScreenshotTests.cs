/*
 * Tests the screenshot tool's model and view model against a simulated unit. The constructor turns
 * simulated devices on and picks the unit, builds the container, registers the product id list and
 * a scripted save-dialog answer, resolves both objects, and waits for the connection. Each test
 * then either drives the unit (display images, LEDs, restarts) and checks the model, or runs view
 * model commands and checks the key events the unit recorded in KeyFunctions. The assembly
 * attribute runs the tests one at a time, because they set the static SimulatedDevice.NoDevice and
 * restart the same unit.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using Seldavex.Common.DependencyInjectionTools;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Unity;
using Xunit;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.Logic.Tools;
using ZALNERO.Common.UsbCommunication;
using ZALNERO.Jalbetor.Development.AD528Screenshot.Models;
using ZALNERO.Jalbetor.Development.AD528Screenshot.ViewModels;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AD528Screenshot.Tests
{
    // The jobs of the AD528 screenshot tool (001) over the simulated AD528, joined as App.OnStartup joins them: 004's
    // container with single instances and auto-dispose, the product id list {19}, then MainView(MainViewModel,
    // MainModel). Substituted, because WPF (PresentationFramework) does not exist under Mono: MainView, a Window, is
    // not built; its two parameters are resolved as the container hands them to it, and the test does what its code
    // does with them. The save dialog, a WPF dialog, is answered by a DialogHelper registered here.
    public class AD528ScreenshotTests : IDisposable
    {
        private readonly IUnityContainer container;
        /// <summary>
        /// Scripted answer to the save prompt. Tests set File before running SaveCommand, and null
        /// stands for a cancelled prompt.
        /// </summary>
        private readonly Answer dialog = new Answer();
        /// <summary>
        /// The simulated unit the model connects to. Tests push display images and LED states into
        /// it and read back the key events it received.
        /// </summary>
        private readonly JalbetorDevice unit;
        private readonly MainViewModel viewModel;
        private readonly MainModel model;

        /// <summary>
        /// Registered in the container as the DialogHelper, so whatever resolves DialogHelper gets
        /// this object instead of a real dialog. PromptSaveFile keeps the filters it was given for
        /// the Save test to check.
        /// </summary>
        private class Answer : DialogHelper
        {
            public string File;
            public string[][] Filters;

            public override string PromptSaveFile(string[][] filters, bool overwritePrompt, string fileName, int filterIndex)
            {
                Filters = filters;
                return File;
            }
        }

        public AD528ScreenshotTests()
        {
            // Must come before LoadAll, so that the device list is not empty. The Save test leaves
            // this flag set to true.
            SimulatedDevice.NoDevice = false;
            // Single throws unless exactly one simulated unit has this product id.
            unit = SimulatedDevice.LoadAll().OfType<JalbetorDevice>().Single(d => d.ProductId == JalbetorDevice.AD528);
            container = ContainerFactory.CreateContainer(true, true);
            container.RegisterInstance(new ProductIdList(new[] { 19 }));
            // Both registrations come before the two Resolve calls, so the resolved objects are
            // built with this list and this dialog.
            container.RegisterInstance<DialogHelper>(dialog);
            viewModel = container.Resolve<MainViewModel>();
            model = container.Resolve<MainModel>();
            // The container is set up to keep single instances, so the model resolved here must be
            // the one inside the view model. Otherwise the tests would drive one object and check
            // another.
            Assert.Same(model, viewModel.Model);
            // Connecting happens in the background, so every test starts only after the model
            // reports a connection.
            WaitUntil(() => model.HardwareModel.IsConnected);
        }

        public void Dispose()
        {
            // Resets NoDevice, which the Save test sets to true.
            model.HardwareModel.Disconnect();
            SimulatedDevice.NoDevice = false;
        }

        /// <summary>
        /// Polls every 10 ms for up to 3 seconds, then asserts the condition once more. A condition
        /// that becomes true just at the deadline still passes.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var end = DateTime.UtcNow.AddSeconds(3);
            while (!condition() && DateTime.UtcNow < end)
                Thread.Sleep(10);
            Assert.True(condition());
        }

        /// <summary>
        /// Builds a 4×2 bitmap of one colour and returns it as BMP bytes, in the form the unit
        /// shows on its display.
        /// </summary>
        private static byte[] Bmp(Color color)
        {
            using (var bitmap = new Bitmap(4, 2))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    graphics.Clear(color);
                bitmap.Save(stream, ImageFormat.Bmp);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// With no image yet (null) this returns 0. None of the opaque colours used here has that
        /// value, so WaitUntil keeps polling until an image arrives.
        /// </summary>
        private static int Pixel(byte[] bmp)
        {
            if (bmp == null)
                return 0;
            using (var bitmap = new Bitmap(new MemoryStream(bmp)))
                return bitmap.GetPixel(0, 0).ToArgb();
        }

        /// <summary>
        /// Compares the whole recorded list, in order, with the expected (code, value) pairs. It
        /// then clears the list, so the next group of the same test starts empty.
        /// </summary>
        private void Keys(params Tuple<ushort, int>[] expected)
        {
            Assert.Equal(expected, unit.KeyFunctions);
            unit.KeyFunctions.Clear();
        }

        [Fact]
        public void Image_FollowsTheUnitsDisplay()
        {
            unit.ShowDisplay(Bmp(Color.Red));
            // The model picks up the display image later, so the test waits for it instead of
            // asserting at once.
            WaitUntil(() => Pixel(model.Image) == Color.Red.ToArgb());
            unit.ShowDisplay(Bmp(Color.Blue));
            WaitUntil(() => Pixel(model.Image) == Color.Blue.ToArgb());
        }

        [Fact]
        public void LedStates_FollowTheUnitsLeds()
        {
            var leds = model.LedStates;
            unit.SetLed((int)CenturionLed.Tone, 1);
            unit.SetLed((int)CenturionLed.LeftPhone, 2);
            unit.SetLed((int)CenturionLed.Monitor, 3);
            unit.SetLed((int)CenturionLed.ExtRange2, 1);
            // No waiting here, so each SetLed must reach LedStates before it returns. Values 1 and
            // 2 read as true, 3 as null, and RightPhone, never set, reads as false.
            Assert.Equal(new bool?[] { true, true, null, false }, new[] { leds.Tone, leds.LeftPhone, leds.Monitor, leds.RightPhone });
            unit.SetLed((int)CenturionLed.Tone, 0);
            Assert.False(leds.Tone);
        }

        [Fact]
        public void AtStart_TheUnitIsReleasedFromPcControl()
        {
            // Checks both sides: the mode the model reports and the byte the unit recorded.
            Assert.Equal(PcControlMode.None, model.HardwareModel.GetInterface<IPcControlMode>().PcControlMode);
            Assert.Equal((byte)PcControlMode.None, unit.PcControlMode);
        }

        [Fact]
        public void KeyPressAndRelease_ReachTheUnit_WithShiftAndWithCapsLock()
        {
            const int shift = 0x1000000;
            viewModel.CommandDown.Execute(CenturionKey.F1);
            viewModel.Command.Execute(CenturionKey.F1);
            viewModel.CommandDown.Execute(CenturionKey.Tone);
            viewModel.Command.Execute(CenturionKey.Tone);
            // Each CommandDown/Command pair gives two entries. For F1 these are codes 0x1000 then
            // 0x1001 with value 0x2; for Tone they are ToneDown then ToneUp with value 0.
            Keys(Tuple.Create((ushort)0x1000, 0x2), Tuple.Create((ushort)0x1001, 0x2),
                 Tuple.Create((ushort)CenturionKey.ToneDown, 0), Tuple.Create((ushort)CenturionKey.ToneUp, 0));

            // Shift held: MainView presses Shift once and sets ShiftPressed; on its release, releases Shift and clears it.
            model.PushButton(CenturionKey.Shift);
            model.ShiftPressed = true;
            viewModel.CommandDown.Execute(CenturionKey.F2);
            viewModel.Command.Execute(CenturionKey.F2);
            model.ReleaseButton(CenturionKey.Shift);
            model.ShiftPressed = false;
            // Every entry carries the shift bit, including the release of Shift itself. The F2
            // pair also keeps its own 0x4.
            Keys(Tuple.Create((ushort)0x1000, shift), Tuple.Create((ushort)0x1000, shift | 0x4), Tuple.Create((ushort)0x1001, shift | 0x4),
                 Tuple.Create((ushort)0x1001, shift));

            // Caps Lock: MainView sets ShiftPressed to its new state, then releases Shift when on, presses it when off.
            model.ShiftPressed = true;
            model.ReleaseButton(CenturionKey.Shift);
            viewModel.CommandDown.Execute(CenturionKey.Store);
            model.ShiftPressed = false;
            model.PushButton(CenturionKey.Shift);
            // The release comes while ShiftPressed is still true. Store gets only CommandDown
            // here, so it gives a single entry. The final push still carries the shift bit after
            // ShiftPressed was cleared.
            Keys(Tuple.Create((ushort)0x1001, shift), Tuple.Create((ushort)0x1000, shift | 0x10000), Tuple.Create((ushort)0x1000, shift));
        }

        [Fact]
        public void Wheels_ReachTheUnitAsRotarySteps()
        {
            viewModel.Wheel1UpCommand.Execute(null);
            viewModel.Wheel1DownCommand.Execute(null);
            viewModel.Wheel2UpCommand.Execute(null);
            viewModel.Wheel2DownCommand.Execute(null);
            // Each wheel command gives exactly one entry with value 0, with no press-and-release
            // pair.
            Keys(Tuple.Create((ushort)CenturionKey.Rotary1Up, 0), Tuple.Create((ushort)CenturionKey.Rotary1Down, 0),
                 Tuple.Create((ushort)CenturionKey.Rotary2Up, 0), Tuple.Create((ushort)CenturionKey.Rotary2Down, 0));
        }

        [Fact]
        public void Save_WritesTheUnitsDisplayToTheChosenFile_NothingWhenCancelledOrNotConnected()
        {
            var file = Path.Combine(Path.GetTempPath(), "AD528Screenshot.Tests.bmp");
            // Removes a file left by an earlier run, so the checks below cannot pass on a stale
            // file. File.Delete does nothing when the file is missing.
            File.Delete(file);
            unit.ShowDisplay(Bmp(Color.Green));
            dialog.File = file;
            Assert.True(viewModel.SaveCommand.CanExecute(null));
            viewModel.SaveCommand.Execute(null);
            // The filters reach the prompt as a list of {description, extension} pairs, and only
            // the bitmap pair is offered.
            Assert.Equal(new[] { new[] { "Bitmap images", "bmp" } }, dialog.Filters);
            Assert.Equal(Color.Green.ToArgb(), Pixel(File.ReadAllBytes(file)));
            File.Delete(file);

            // A null answer stands for a cancelled prompt, so nothing may be written.
            dialog.File = null;
            viewModel.SaveCommand.Execute(null);
            Assert.False(File.Exists(file));

            var changes = 0;
            // The handler is added only now, so that it counts just the change caused by the
            // disconnect below.
            viewModel.SaveCommand.CanExecuteChanged += (sender, e) => changes++;
            SimulatedDevice.NoDevice = true;
            unit.Restart();
            // CanExecute is false right after the restart, but the change event arrives later, so
            // the test waits until it has been raised exactly once.
            Assert.False(viewModel.SaveCommand.CanExecute(null));
            WaitUntil(() => changes == 1);
            dialog.File = file;
            // Even with a file chosen, a disconnected model writes nothing.
            viewModel.SaveCommand.Execute(null);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void Power_ClosesTheView_AndDisposesWhatTheContainerBuilt_Once()
        {
            // MainView: model.Subscribe(() => model.PowerOff, true, Close); closing it runs the Closed handler of
            // 004's SubscribeAutoDispose, whose steps follow.
            var closed = 0;
            model.Subscribe(() => model.PowerOff, true, () =>
            {
                closed++;
                // The strategy type is looked up by its full name in the container library's
                // assembly and then resolved from the container, so that it can be disposed the
                // way the close handler disposes it.
                var strategy = typeof(ContainerFactory).Assembly.GetType("Seldavex.Common.DependencyInjectionTools.AutoDisposeBuilderStrategy");
                ((IDisposable)container.Resolve(strategy)).Dispose();
                AutoDispose.Cleanup();
                container.Dispose();
            });
            viewModel.PowerCommand.Execute(null);
            // The second run must not close again: the subscription fires only once, as the check
            // below shows.
            viewModel.PowerCommand.Execute(null);
            Assert.Equal(1, closed);
            Assert.False(model.HardwareModel.IsConnected);
            Assert.False(model.HardwareModel.Hardware.Connected);
            // Checks the hardware again after 700 ms, to confirm that it stays disconnected and
            // does not come back on its own.
            Thread.Sleep(700);
            Assert.False(model.HardwareModel.Hardware.Connected);
        }

        [Fact]
        public void AfterTheUnitRestarts_TheMirrorAndTheLedsGoOn()
        {
            unit.Restart();
            // The disconnect shows at once after Restart; the reconnection is waited for.
            Assert.False(model.HardwareModel.IsConnected);
            WaitUntil(() => model.HardwareModel.IsConnected);
            unit.ShowDisplay(Bmp(Color.Yellow));
            WaitUntil(() => Pixel(model.Image) == Color.Yellow.ToArgb());
            unit.SetLed((int)CenturionLed.Talkback, 1);
            // Like the LED test, this expects LedStates to change without waiting, even on the new
            // connection.
            Assert.True(model.LedStates.Talkback);
        }
    }
}
