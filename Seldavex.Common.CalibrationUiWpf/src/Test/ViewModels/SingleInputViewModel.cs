/*
 * Exposes a SingleInputModel through Model for binding, with no logic of its own.
 */
using Seldavex.Common.CalibrationUiWpf.Test.Models;

namespace Seldavex.Common.CalibrationUiWpf.Test.ViewModels
{
    internal class SingleInputViewModel
    {
        public SingleInputViewModel(SingleInputModel model)
        {
            Model = model;
        }

        public SingleInputModel Model { get; }
    }
}
