/*
 * Wraps a WidebandCalibrationModel for binding. A parameterless subclass builds its own model with
 * YMax set to 0.15 and MaxAcceptableError set to 0.1, so a view can be created with these values
 * and no model supplied.
 */
using Seldavex.Common.CalibrationUiWpf.Impedance.Models;

namespace Seldavex.Common.CalibrationUiWpf.Impedance.ViewModels
{
    internal class WidebandCalibrationViewModelDesigner : WidebandCalibrationViewModel
    {
        public WidebandCalibrationViewModelDesigner() : base(new WidebandCalibrationModel())
        {
            Model.YMax = 0.15;
            Model.MaxAcceptableError = 0.1;
        }
    }

    public class WidebandCalibrationViewModel
    {
        public WidebandCalibrationViewModel(WidebandCalibrationModel model)
        {
            Model = model;
        }


        public WidebandCalibrationModel Model { get; }
    }
}
