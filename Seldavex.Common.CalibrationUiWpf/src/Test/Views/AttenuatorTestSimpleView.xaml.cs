/*
 * Code-behind that makes the attenuator test usable as a calibration control. The view model
 * becomes the DataContext and its model is kept. Activate starts that model and Deactivate stops
 * it, and Activate ignores its hardware argument. ToString supplies the display name.
 */
using System.Windows;
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.Test.Models.AttenuatorTest;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Test.ViewModels;

namespace Seldavex.Common.CalibrationUiWpf.Test.Views
{
    /// <summary>
    /// Interaction logic for AttenuatorTestSimpleView.xaml
    /// </summary>
    public partial class AttenuatorTestSimpleView : UserControl, ICalibrationControl
    {
        /// <summary>
        /// Starting with an empty delegate lets raisers skip a null check; this class never raises
        /// it.
        /// </summary>
        public event ValuesChangedDelegate ValuesChanged = delegate { };

        readonly AttenuatorTestModel model;

        public AttenuatorTestSimpleView(bool serviceMode, AttenuatorTestSimpleViewModel viewModel)
        {
            // DataContext and ServiceMode are set before InitializeComponent, so both hold their
            // values when the XAML elements are created.
            DataContext = viewModel;
            model = viewModel.Model;
            ServiceMode = serviceMode;

            InitializeComponent();
        }

        public void Activate(ZALNERO.Common.GeneralHardware.IGeneralHardware newHardware)
        {
            model.Start();
        }

        public void Deactivate()
        {
            model.Stop();
        }

        public bool ServiceMode { get; set; }


        public override string ToString()
        {
            return "Attenuators";
        }

    }
}
