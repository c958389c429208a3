/*
 * Test page that logs hardware keyboard presses, lights diodes for the arrow keys and shows
 * whether the left and right patient responses are active. Activate gets the audiometer, keyboard,
 * LED, version and patient response interfaces from the hardware, attaches handlers and may start
 * the audiometer; Deactivate detaches the same handlers. Each hardware event is queued onto the
 * page's dispatcher. There, key events are added to a list and response events check or uncheck
 * two status toggles. A button asks the keyboard to calibrate itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Seldavex.Common.CalibrationUiWpf.MenuControl;
using Seldavex.Common.CalibrationUiWpf.Properties;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
    /// <summary>
    /// Interaction logic for PatientResponseKeyboardTest.xaml
    /// </summary>
    public partial class PatientResponseKeyboardTest : ICalibrationControl
    {
        private IAudiometer audiometer;
        private IAudiometerKeyboard keyboard;
        private ILedControl ledControl;

        /// <summary>
        /// Holds the label's text as it was at construction, used later as the composite format
        /// that the version string is placed into.
        /// </summary>
        private readonly string versionFormat;

        /// <summary>
        /// Options fixed at construction; Activate reads them to decide which controls show and
        /// whether it starts the audiometer.
        /// </summary>
        private readonly bool showKeyboardVersion;
        private readonly bool enableCalibrateKeyboard;
        private readonly bool showCodes;
        private readonly bool startAudiometer;

        /// <summary>
        /// Second source of left and right response changes besides the audiometer event; both feed
        /// the same handler.
        /// </summary>
        private IPatientResponse patientResponse;

        /// <summary>
        /// The default shows the version, allows calibration, logs key names rather than numeric
        /// codes, and starts the audiometer on Activate.
        /// </summary>
        public PatientResponseKeyboardTest()
            : this(true, true, false)
        {
        }

        private readonly CalibrationController calibrationController = new CalibrationController();

        public PatientResponseKeyboardTest(bool showKeyboardVersion, bool enableCalibrateKeyboard, bool showCodes, bool startAudiometer = true)
        {
            this.showKeyboardVersion = showKeyboardVersion;
            this.enableCalibrateKeyboard = enableCalibrateKeyboard;
            this.showCodes = showCodes;
            this.startAudiometer = startAudiometer;

            InitializeComponent();

            // The firmware area stays visible if either its version label or its calibrate button
            // may be shown; Activate then toggles each one on its own.
            gridFirmware.SetVisible(enableCalibrateKeyboard || showKeyboardVersion);

            // Read before Activate overwrites Content, so every activation formats from the same
            // text.
            versionFormat = labelFirmwareversion.Content.ToString();
        }

        public override string ToString()
        {
            return "Patient response / Keyboard";
        }

        public void Activate(IGeneralHardware hardware)
        {
            // The audiometer comes through the calibration controller, which Deactivate shuts
            // down; it is null-checked before each use here.
            audiometer = calibrationController.Activate<IAudiometer>(hardware);

            if (audiometer != null)
            {
                audiometer.OnPatientResponse += PatientResponse;
            }

            keyboard = hardware.GetInterface<IAudiometerKeyboard>();

            if (keyboard != null)
            {
                // ledControl is only looked up when a keyboard exists, so without one it stays
                // null.
                ledControl = hardware.GetInterface<ILedControl>();

                keyboard.KeyDown += keyboard_KeyDown;
                keyboard.KeyUp += keyboard_KeyUp;

                // A null version from the keyboard, or no version interface, is shown as the
                // unknown or not-connected resource text.
                var keyboardVersion = hardware.GetInterface<IVersionInfo>()?.ReadAdditionalVersion("Keyboard");
                
                labelFirmwareversion.Content = (keyboardVersion == null)
                    ? string.Format(versionFormat, Properties.Resources.UnknownNotConnected)
                    : string.Format(versionFormat, keyboardVersion);
            }
            else
            {
                // Without a keyboard the key area is hidden and disabled, and no key handlers are
                // attached.
                groupBox1.Visibility = Visibility.Hidden;
                groupBox1.IsEnabled = false;
            }

            patientResponse = hardware.GetInterface<IPatientResponse>();

            if (patientResponse != null)
            {
                patientResponse.PatientResponseChanged += PatientResponse;
            }

            // These follow the constructor options whether or not a keyboard was found.
            labelFirmwareversion.SetVisible(showKeyboardVersion);
            buttonCalibrate.SetVisible(enableCalibrateKeyboard);

            // With startAudiometer false the audiometer is left for the caller to start; a null
            // audiometer is skipped.
            if (startAudiometer)
            {
                audiometer?.Start();
            }
        }

        /// <summary>
        /// Detaches exactly the handlers Activate attached; the null checks cover interfaces the
        /// hardware did not supply.
        /// </summary>
        public void Deactivate()
        {
            if (audiometer != null)
            {
                audiometer.OnPatientResponse -= PatientResponse;
            }

            if (patientResponse != null)
            {
                // ReSharper disable once DelegateSubtraction
                patientResponse.PatientResponseChanged -= PatientResponse;
            }

            if (keyboard != null)
            {
                keyboard.KeyDown -= keyboard_KeyDown;
                keyboard.KeyUp -= keyboard_KeyUp;
            }

            // Called after the handlers are detached, so no response or key event reaches the page
            // once the controller is deactivated.
            calibrationController.Deactivate();
        }

        public event ValuesChangedDelegate ValuesChanged;

        /// <summary>
        /// The key event is queued on the dispatcher so the list and LED updates run on the UI
        /// thread; with showCodes off a press logs as "Down: Left".
        /// </summary>
        private void keyboard_KeyDown(Key key)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                AddEntry("Down: " + GetKeyText(key));

                int diode = GetDiode(key);

                // Keys without a diode return -1 and only get logged, as do keys whose diode the unit lacks.
                if (diode != -1 && diode < ledControl?.SingleDiodeCount)
                {
                    ledControl?.SetSingleDiode(diode, LedState.Enabled);
                }
            }));
        }

        /// <summary>
        /// Mirrors keyboard_KeyDown: it logs the release and switches the same diode off, so a held
        /// arrow key keeps its diode lit until released.
        /// </summary>
        private void keyboard_KeyUp(Key key)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                AddEntry("Up: " + GetKeyText(key));

                int diode = GetDiode(key);

                // With SingleDiodeCount 62, releasing Up (62) fails the bound and is only logged;
                // a null ledControl makes the lifted comparison false.
                if (diode != -1 && diode < ledControl?.SingleDiodeCount)
                {
                    ledControl?.SetSingleDiode(diode, LedState.Disabled);
                }
            }));
        }

        /// <summary>
        /// Boxed as int when showCodes is set, so concatenation prints the numeric key code instead
        /// of the enum name.
        /// </summary>
        private object GetKeyText(Key key)
        {
            return showCodes ? (int)key : (object)key;
        }

        /// <summary>
        /// Scrolling after each add keeps the newest entry in view.
        /// </summary>
        private void AddEntry(string entry)
        {
            listBoxKeyboardEvents.Items.Add(entry);

            scrollViewer.ScrollToBottom();
        }

        /// <summary>
        /// Shared by the audiometer and patient response events; active and inactive values check
        /// or uncheck the left or right toggle, and any other value changes nothing.
        /// </summary>
        private void PatientResponse(PatientResponse response)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (response)
                {
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.LeftPatientResponseActive:
                        statusLedLeft.IsChecked = true;
                        break;
                    
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.LeftPatientResponseInactive:
                        statusLedLeft.IsChecked = false;
                        break;
                    
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.RightPatientResponseActive:
                        statusLedRight.IsChecked = true;
                        break;
                
                    case ZALNERO.Common.GeneralHardware.Audiometer.PatientResponse.RightPatientResponseInactive:
                        statusLedRight.IsChecked = false;
                        break;
                }
            }));
        }
        
        /// <summary>
        /// Only the four arrow keys map to diodes (Left 60, Right 61, Up 62, Down 63); any other
        /// key gives -1.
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

        private void buttonCalibrate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from calibration is reported, so a click never ends the page.
                keyboard.Calibrate();
            }
            catch
            {
                MessageBoxMaster.Show(Properties.Resources.CalibrationFailed, Properties.Resources.Warning);
            }
        }
    }
}
