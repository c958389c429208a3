/*
 * Test page showing whether the left and right patient response inputs are active, by making two
 * status indicators visible or hidden. Activate creates an audiometer measurement from the
 * hardware, attaches the response handler and starts it; Deactivate detaches it and stops the
 * audiometer. Response events are queued onto the page's dispatcher before the indicators are
 * touched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;
 
namespace Seldavex.Common.CalibrationUiWpf.Test
{
    /// <summary>
    /// Interaction logic for PatientResponseTest.xaml
    /// </summary>
    public partial class PatientResponseTest : ICalibrationControl
    {
        private IAudiometer audiometer;
        private ILedControl ledControl;

        public PatientResponseTest()
        {
            InitializeComponent();

            // Both indicators start hidden, so neither response reads as active until the
            // audiometer reports one; Hidden keeps their layout space.
            statusLedLeft.Visibility = Visibility.Hidden;
            statusLedRight.Visibility = Visibility.Hidden;
        }

        public override string ToString()
        {
            return "Patient response";
        }

        public void Activate(IGeneralHardware hardware)
        {
            // The hardware must supply an audiometer here, since it is used directly below.
            audiometer = hardware.CreateMeasurement<IAudiometer>();
            ledControl = hardware.GetInterface<ILedControl>();

            audiometer.OnPatientResponse += audiometer_OnPatientResponse;
            // The audiometer tells responses only while it runs.
            audiometer.Start();
        }

        public void Deactivate()
        {
            // The response handler is removed and the audiometer stopped.
            if (audiometer != null)
            {
                audiometer.OnPatientResponse -= audiometer_OnPatientResponse;
                audiometer.Stop();
            }
        }

        public event ValuesChangedDelegate ValuesChanged;

        /// <summary>
        /// Runs on the dispatcher so visibility changes happen on the UI thread; any value other
        /// than the four left and right states leaves both indicators as they are.
        /// </summary>
        private void audiometer_OnPatientResponse(PatientResponse response)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (response)
                {
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.LeftPatientResponseActive:
                        statusLedLeft.Visibility = Visibility.Visible;
                        break;
                    
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.LeftPatientResponseInactive:
                        statusLedLeft.Visibility = Visibility.Hidden;
                        break;
                    
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.RightPatientResponseActive:
                        statusLedRight.Visibility = Visibility.Visible;
                        break;
                
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.RightPatientResponseInactive:
                        statusLedRight.Visibility = Visibility.Hidden;
                        break;
                }
            }));
        }

        /// <summary>
        /// Maps the arrow keys to diode indexes 60 to 63 and every other key to -1.
        /// </summary>
        private static int GetDiode(Key key)
        {
            switch (key)
            {
                case Key.Right:
                    return 61;

                case Key.Left:
                    return 60;

                case Key.Up:
                    return 62;

                case Key.Down:
                    return 63;
            }

            return -1;
        }
    }
}
