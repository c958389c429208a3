/*
 * Exposes a single-cavity volume calibration model and a StartCommand that runs the model's Start
 * method.
 */
using System.Windows.Input;
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;
using ZALNERO.Common.CommonWpfTools.Commands;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels
{
    internal sealed class VolumeCalibrationSingleCavityViewModel
    {
        public VolumeCalibrationSingleCavityViewModel(VolumeCalibrationSingleCavityModel model)
        {
            Model = model;
            // The lambda reads IsEnabled each time it is evaluated, so changes the model makes to
            // that flag after construction still apply to the command.
            StartCommand = new DynamicCommand(model, model.Start, () => model.IsEnabled);
        }


        public VolumeCalibrationSingleCavityModel Model { get; }
        public ICommand StartCommand { get; }
    }
}
