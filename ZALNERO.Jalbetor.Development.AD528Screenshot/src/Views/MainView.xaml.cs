/*
 * Window code-behind that routes PC input to the device. The mouse wheel and the Up and Down
 * arrows turn wheel 1, while the Left and Right arrows and a second wheel handler turn wheel 2.
 * Shift and CapsLock drive the device Shift key and MainModel.ShiftPressed. The window closes when
 * the model's PowerOff turns true.
 */
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Jalbetor.Development.AD528Screenshot.Models;
using ZALNERO.Jalbetor.Development.AD528Screenshot.ViewModels;

namespace ZALNERO.Jalbetor.Development.AD528Screenshot.Views
{
    internal partial class MainView
    {
        private readonly MainModel model;
        
        public MainView(MainViewModel mainViewModel, MainModel model)
        {
            this.model = model;
            DataContext = mainViewModel;
            InitializeComponent();
            model.Subscribe(() => model.PowerOff, true, Close);
        }
        
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            e.Handled = true;
            // A wheel delta below zero counts as up: a delta of -120 calls Wheel1(true), which
            // sends key-up of Rotary1.
            model.Wheel1(e.Delta < 0);
            base.OnMouseWheel(e);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                // ShiftPressed follows the CapsLock toggle: turning it on sends a Shift release,
                // and turning it off sends a Shift press. The key is not marked handled.
                case Key.CapsLock:
                    model.ShiftPressed = Keyboard.IsKeyToggled(Key.CapsLock);
                    if (model.ShiftPressed)
                        model.ReleaseButton(CenturionKey.Shift);
                    else
                        model.PushButton(CenturionKey.Shift);
                    break;
                case Key.LeftShift:
                case Key.RightShift:
                    // Auto-repeated KeyDown events while Shift is held send no further presses.
                    if (!model.ShiftPressed)
                        model.PushButton(CenturionKey.Shift);
                    model.ShiftPressed = true;
                    e.Handled = true;
                    break;
                // Up calls Wheel1(false) and Down calls Wheel1(true), so Up sends key-down of
                // Rotary1.
                case Key.Up:
                    model.Wheel1(false);
                    e.Handled = true;
                    break;
                case Key.Down:
                    model.Wheel1(true);
                    e.Handled = true;
                    break;
                case Key.Right:
                    model.Wheel2(true);
                    e.Handled = true;
                    break;
                case Key.Left:
                    model.Wheel2(false);
                    e.Handled = true;
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.LeftShift:
                case Key.RightShift:
                    // Letting go of either Shift key clears ShiftPressed even when CapsLock had
                    // set it.
                    model.ReleaseButton(CenturionKey.Shift);
                    model.ShiftPressed = false;
                    e.Handled = true;
                    break;
            }
            base.OnPreviewKeyUp(e);
        }

        /// <summary>
        /// A device key's button is let go: the key is released (its command sent the press).
        /// </summary>
        private void OnKeyReleased(object sender, MouseButtonEventArgs e)
        {
            ((MainViewModel)DataContext).Command.Execute(((Button)sender).CommandParameter);
        }

        private void OnMouseWheel2(object sender, MouseWheelEventArgs e)
        {
            // Marking the event handled keeps the window's OnMouseWheel from also turning wheel 1.
            e.Handled = true;
            model.Wheel2(e.Delta < 0);
        }
    }
}
