/*
 * Drives the screenshot view from the connected hardware. While connected, it captures the device
 * display every 50 ms into Image and forwards button presses, Shift and rotary-wheel input to the
 * device's keyboard interface. The constructor clears PC control mode, creates an unarmed timer
 * and subscribes to connection. OnConnected fetches the capture and keyboard interfaces and arms
 * the timer, and each OnTimer tick re-arms it. PowerOff and ShiftPressed are flags the view reads
 * and sets, and Save writes a fresh capture to a file.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonTools.StreamTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;

namespace ZALNERO.Jalbetor.Development.AD528Screenshot.Models
{
    internal sealed class MainModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Milliseconds between the end of one capture and the start of the next.
        /// </summary>
        private const int IntervalTime = 50;
        private readonly Timer timer;

        private byte[] image;
        private IScreenCapture screenCapture;
        private IKeyboardHelper keyboardHelper;
        private bool powerOff;
        private bool shiftPressed;

        public MainModel(JalbetorHardwareModel hardwareModel, LedStates ledStates)
        {
            HardwareModel = hardwareModel;
            LedStates = ledStates;
            // Every PC-control interface found at construction is set to PcControlMode.None before
            // any polling starts.
            hardwareModel.GetAllInterfaces<IPcControlMode>().ForEach(mode => mode.PcControlMode = PcControlMode.None);            
            // The timer first fires after OnConnected arms it: here if the model has connected already, else
            // when it connects.
            timer = new Timer(OnTimer);
            hardwareModel.Subscribe(() => hardwareModel.IsConnected, true, OnConnected, true);
        }

        public JalbetorHardwareModel HardwareModel { get; }

        private void OnConnected()
        {
            screenCapture = HardwareModel.GetInterface<IScreenCapture>();
            keyboardHelper = HardwareModel.GetInterface<IKeyboardHelper>();
            // Due in 50 ms with a period of int.MaxValue ms, so in practice a single shot; OnTimer
            // schedules each following tick itself.
            timer.Change(IntervalTime, int.MaxValue);
        }

        /// <summary>
        /// Runs on a thread-pool thread, so Image's PropertyChanged is raised off the UI thread.
        /// The next tick is scheduled only after GetDisplay returns, so captures do not overlap and
        /// the real interval is 50 ms plus capture time.
        /// </summary>
        private void OnTimer(object state)
        {
            // Returning here without re-arming stops polling until the next connect arms the timer
            // again.
            if (!HardwareModel.IsConnected)
                return;
            Image = screenCapture?.GetDisplay();
            timer.Change(IntervalTime, int.MaxValue);
        }

        public byte[] Image
        {
            get => image;
            set
            {
                // Arrays compare by reference here, so a new array with the same bytes still
                // raises PropertyChanged.
                if (Equals(value, image)) return;
                image = value;
                OnPropertyChanged();
            }
        }

        public LedStates LedStates { get; }

        public bool PowerOff
        {
            get => powerOff;
            set
            {
                if (value == powerOff) return;
                powerOff = value;
                OnPropertyChanged();
            }
        }

        public bool ShiftPressed
        {
            get => shiftPressed;
            set
            {
                if (value == shiftPressed) return;
                shiftPressed = value;
                OnPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void PushButton(CenturionKey key)
        {
            var keyCode = Convert.ToInt32(key);
            // While ShiftPressed is true, the Shift bit is ORed in; a key value of 0x05 becomes
            // 0x1000005.
            if (shiftPressed)
                keyCode |= (int)CenturionKey.Shift;
            keyboardHelper?.OnKeyDown(keyCode);
        }

        /// <summary>
        /// Uses ShiftPressed as it is at release time, which may differ from its value at press
        /// time.
        /// </summary>
        public void ReleaseButton(CenturionKey key)
        {
            var keyCode = Convert.ToInt32(key);
            if (shiftPressed)
                keyCode |= (int)CenturionKey.Shift;
            keyboardHelper?.OnKeyUp(keyCode);
        }

        public void Wheel1(bool upDirection)
        {
            // Up sends key-up and down sends key-down of the same code.
            if (upDirection)
                keyboardHelper?.OnKeyUp((int)CenturionKey.Rotary1);
            else
                keyboardHelper?.OnKeyDown((int)CenturionKey.Rotary1);
        }

        /// <summary>
        /// Same direction mapping as Wheel1, on Rotary2.
        /// </summary>
        public void Wheel2(bool upDirection)
        {
            if (upDirection)
                keyboardHelper?.OnKeyUp((int)CenturionKey.Rotary2);
            else
                keyboardHelper?.OnKeyDown((int)CenturionKey.Rotary2);
        }

        public void Save(Func<string> getFilename)
        {
            // Takes a fresh capture rather than reusing Image, and reads it before the filename
            // prompt.
            var image = screenCapture?.GetDisplay();
            var filename = getFilename();
            // A null filename means nothing was chosen and nothing is written; FileMode.Create
            // overwrites an existing file.
            if (filename == null)
                return;
            using (var stream = new FileStream(filename, FileMode.Create))
                stream.Write(image);
        }
    }
}
