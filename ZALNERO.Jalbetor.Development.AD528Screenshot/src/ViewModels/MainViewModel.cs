/*
 * Exposes MainModel and wraps its actions as commands for the view to bind: key press and release,
 * power-off, both rotary wheels in both directions, and saving a screenshot to a bitmap file.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.CommonWpfTools.Commands;
using ZALNERO.Jalbetor.Development.AD528Screenshot.Models;

namespace ZALNERO.Jalbetor.Development.AD528Screenshot.ViewModels
{
    internal class MainViewModel
    {
        private readonly DialogHelper dialogHelper;

        public MainViewModel(MainModel model, DialogHelper dialogHelper)
        {
            this.dialogHelper = dialogHelper;
            Model = model;
            // Command releases the key given as its parameter and CommandDown presses it; MainView
            // executes Command itself when a device button is let go.
            Command = new ParameterCommand<CenturionKey>(model.ReleaseButton);
            CommandDown = new ParameterCommand<CenturionKey>(model.PushButton);
            // Only sets the flag; MainView closes itself when PowerOff turns true.
            PowerCommand = new DynamicCommand(() => model.PowerOff = true);
            Wheel1UpCommand = new DynamicCommand(() => model.Wheel1(true));
            Wheel1DownCommand = new DynamicCommand(() => model.Wheel1(false));
            Wheel2UpCommand = new DynamicCommand(() => model.Wheel2(true));
            Wheel2DownCommand = new DynamicCommand(() => model.Wheel2(false));
            var hardwareModel = model.HardwareModel;
            // Save runs only while the hardware reports IsConnected, through the last lambda.
            SaveCommand = new DynamicCommand(hardwareModel, 
                () => Model.Save(PromptFilename),
                () => hardwareModel.IsConnected);
        }

        public MainModel Model { get; }
        public ICommand SaveCommand { get; }
        public ICommand Command { get; }
        public ICommand CommandDown { get; }
        public ICommand PowerCommand { get; }
        public ICommand Wheel1UpCommand { get; }
        public ICommand Wheel1DownCommand { get; }
        public ICommand Wheel2UpCommand { get; }
        public ICommand Wheel2DownCommand { get; }

        private string PromptFilename()
        {
            // Offers one filter, bitmap images with the bmp extension; Save treats a null result
            // as no file chosen.
            return dialogHelper.PromptSaveFile(new[] {new[] {"Bitmap images", "bmp"}}, true, "", 0);
        }
    }
}
