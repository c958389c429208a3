/*
 * Code-behind that exposes the patient response test as a calibration control. The model is both
 * the DataContext and the field used by Activate, which starts it while ignoring the hardware
 * argument, and by Deactivate, which stops it. ToString gives the display name.
 */
using System.Windows.Controls;
using Seldavex.Common.CalibrationUiWpf.Test.Models;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;

namespace Seldavex.Common.CalibrationUiWpf.Test.Views
{
    /// <summary>
    /// Interaction logic for PatientResponseTestView.xaml
    /// </summary>
    public partial class PatientResponseTestView : UserControl, ICalibrationControl
    {
        public event ValuesChangedDelegate ValuesChanged = delegate { };

        readonly PatientResponseTestModel patientResponseTestModel;
        
        public PatientResponseTestView(PatientResponseTestModel patientResponseTestModel)
        {
            // The chained assignment stores the model and sets it as DataContext in one step,
            // before InitializeComponent builds the XAML.
            DataContext = this.patientResponseTestModel = patientResponseTestModel;
            InitializeComponent();
        }

        public override string ToString()
        {
            return "Patient response";
        }

        public void Activate(IGeneralHardware hardware)
        {
            patientResponseTestModel.Start();
        }

        public void Deactivate()
        {
            patientResponseTestModel.Stop();
        }

    }
}
