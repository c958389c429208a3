/*
 * Captures the instrument's display and saves it as a bitmap. Activate offers to save calibration
 * data, then turns calibration mode and PC-controlled display mode off; Deactivate turns both on
 * again. Capture asks the device to save its display, Download reads that file back, rotates it
 * and keeps both the image and the raw bytes, and Save writes the image to a chosen file.
 */
#region Using directives

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.DeviceSync;
using ZALNERO.Common.GeneralHardware.Impedance;
using ZALNERO.Common.GeneralHardware.Impedance.Calibration;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    public partial class ScreenCapture : ICalibrationControl, INotifyPropertyChanged
    {
        private IDataManagement dataManagement;
        private ISaveDisplay saveDisplay;
        private ICalibrationManager calibrationManger;
        private System.Drawing.Image image;
        private byte[] bytes;

        public event ValuesChangedDelegate ValuesChanged = () => { };

        /// <summary>
        /// Initializes a new instance of the ScreenCapture class.
        /// </summary>
        public ScreenCapture()
        {
            InitializeComponent();
            // Save stays disabled until a download has produced an image.
            buttonSave.IsEnabled = false;
        }

        public byte[] Bytes
        {
            get { return bytes; }
            set
            {
                // Arrays compare by reference here, so only a different array instance raises
                // PropertyChanged.
                if (Equals(value, bytes)) return;
                bytes = value;
                OnPropertyChanged();
            }
        }

        #region IControl Members

        public void Activate(IGeneralHardware hardware)
        {
            dataManagement = hardware.GetInterface<IDataManagement>();
            saveDisplay = hardware.GetInterface<ISaveDisplay>();
            calibrationManger = hardware.GetInterface<ICalibrationManager>();
            // Cancel leaves both modes unchanged and disables the control; Yes saves before
            // leaving calibration mode, No leaves without saving.
            var result = MessageBoxMaster.Show("You are about to delete your calibration data, do you want to save.",
                                               "Save Calibration data", MessageBoxButton.YesNoCancel);
            if (result != MessageBoxResult.Cancel)
            {
                if (result == MessageBoxResult.Yes) calibrationManger.Save();
                try
                {
                    // If the DSP cannot boot, the control is disabled and PC-controlled mode is
                    // not changed.
                    calibrationManger.SetCalibrationMode(false);
                    IsEnabled = true;
                    saveDisplay.SetPcControledMode(false);
                }
                catch (DspNotBootedException)
                {
                    MessageBoxMaster.Show("Your DSP can not boot for testing.");
                    IsEnabled = false;
                }
            }
            else
            {
                IsEnabled = false;
            }
        }

        public void Deactivate()
        {
            // Both modes are restored even when activation was cancelled.
            saveDisplay.SetPcControledMode(true);
            calibrationManger.SetCalibrationMode(true);
        }

        #endregion

        public override string ToString()
        {
            return "Screen Capture";
        }

        private void buttonDownload_Click(object sender, RoutedEventArgs e)
        {
            // PC-controlled mode is on only while the file is read, then turned off again.
            saveDisplay.SetPcControledMode(true);
            // The returned stream is cast to MemoryStream; file 13 is decoded as a bitmap and
            // rotated 270 degrees.
            var stream = (MemoryStream)dataManagement.ReadFile(13);
            stream.Position = 0;
            var img = new Bitmap(stream);
            img.RotateFlip(RotateFlipType.Rotate270FlipNone);
            // The previous download's bitmap is released before it is replaced.
            image?.Dispose();
            image = img;
            // Bytes holds the file as read from position 0, not the rotated image.
            var fileBytes = new byte[stream.Length];
            stream.Position = 0;
            stream.Read(fileBytes, 0, (int)stream.Length);
            Bytes = fileBytes;
            buttonSave.IsEnabled = true;
            saveDisplay.SetPcControledMode(false);
        }

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog {Filter = "BMP (*.bmp)|*.bmp", DefaultExt = "bmp", OverwritePrompt = true};
            if (dialog.ShowDialog() == true)
            {
                image.Save(dialog.FileName);
            }
        }

        private void buttonCapture_Click(object sender, RoutedEventArgs e)
        {
            // Download is disabled for the duration of the device save call.
            buttonDownload.IsEnabled = false;
            saveDisplay.Save();
            buttonDownload.IsEnabled = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
