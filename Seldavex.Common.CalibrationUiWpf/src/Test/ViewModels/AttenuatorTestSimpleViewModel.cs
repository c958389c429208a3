/*
 * Holds an AttenuatorTestModel and exposes it through Model for binding, adding no behaviour.
 */
using Seldavex.Common.CalibrationUiWpf.Test.Models.AttenuatorTest;

namespace Seldavex.Common.CalibrationUiWpf.Test.ViewModels
{
    public class AttenuatorTestSimpleViewModel
    {
        public AttenuatorTestSimpleViewModel(AttenuatorTestModel model)
        {
            Model = model;
        }

        public AttenuatorTestModel Model { get; }
    }
}
