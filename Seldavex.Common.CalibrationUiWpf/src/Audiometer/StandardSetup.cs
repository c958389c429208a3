/*
 * Lets the user pick an audiometer's tone and speech standards, calibration method and preferred
 * calibration level, and view a chosen standard in a dialog. Activate reads the standard and
 * calibration-setup interfaces from the given hardware, fills the combo boxes, hides panels that
 * have nothing to offer and selects the device's current values. Each selection handler writes the
 * new choice back to the standard object and raises ValuesChanged only when the value actually
 * differs, so Activate's reselection of current values fires nothing. Activate must run before any
 * handler or view button, since they all read the fields it sets.
 */
namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Seldavex.Common.CalibrationUiWpf.MenuControl;
    using Seldavex.Common.CalibrationUiWpf.Options;
    using ZALNERO.Common.CommonWpfTools.Extentions;
    using ZALNERO.Common.GeneralHardware;
    using ZALNERO.Common.GeneralHardware.Audiometer;
    using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
    using ZALNERO.Common.Logic.Tools;

    public partial class StandardSetup : UserControl, ICalibrationControl
    {
        static StandardSetup()
        {
            // Runs once for the type, before any instance exists, so the PreferredCalibrationLevel
            // wrappers put into comboBoxLevel take their text from this assembly's resources.
            EnumWrapper<PreferredCalibrationLevel>.SetResourceManager(CalibrationUiWpf.Properties.Resources.ResourceManager);
        }

        private IGeneralHardware hardware;

        private IAudiometerStandard standard;

        private ICalibrationSetup calibrationSetup;

        private readonly bool showWhiteNoiseSpeech;

        public event ValuesChangedDelegate ValuesChanged = delegate
        {
        };

        public StandardSetup(ShowWhiteNoiseSpeechOption showWhiteNoiseSpeechOption)
        {
            // Uses the option type's explicit conversion to bool; the flag is only passed on to
            // StandardWindow.
            this.showWhiteNoiseSpeech = (bool)showWhiteNoiseSpeechOption;

            this.InitializeComponent();

            // The method list is filled once here rather than in Activate because its two choices
            // do not depend on the connected hardware.
            this.comboBoxMethod.Items.Add(LevelMode.Auto);
            this.comboBoxMethod.Items.Add(LevelMode.Manual);
        }

        public void Activate(IGeneralHardware newHardware)
        {
            this.hardware = newHardware;
            this.standard = newHardware.GetInterface<IAudiometerStandard>();
            this.calibrationSetup = newHardware.GetInterface<ICalibrationSetup>();

            this.panelTone.SetVisible(this.standard.ToneStandards.Any());
            this.comboBoxToneStandard.Items.Clear();
            foreach (var toneStandard in this.standard.ToneStandards)
            {
                this.comboBoxToneStandard.Items.Add(toneStandard);
            }

            this.comboBoxToneStandard.SelectedItem = this.standard.CurrentToneStandard;

            // The feature is checked by string key. When it is unsupported, the list holds only
            // Db60Hl at index 0, and comboBoxLevel_SelectedIndexChanged returns early, so no level
            // is ever written to the device.
            bool preferredLevelSetup = this.hardware.GetFeatureSupported("IAudiometerStandard.PreferredCalibrationLevel");

            this.panelLevel.SetVisible(preferredLevelSetup);
            if (preferredLevelSetup)
            {
                this.comboBoxLevel.SetEnumWrappers(new[]
                                                   {
                                                       PreferredCalibrationLevel.Db60Hl, PreferredCalibrationLevel.PeakDbSpl
                                                   });

                this.comboBoxLevel.SetSelectedEnumWrapper(this.standard.PreferredCalibrationLevel);
            }
            else
            {
                this.comboBoxLevel.SetEnumWrappers(new[]
                                                   {
                                                       PreferredCalibrationLevel.Db60Hl
                                                   });

                this.comboBoxLevel.SelectedIndex = 0;
            }

            this.panelSpeech.SetVisible(this.standard.SpeechStandards.Any());
            this.comboBoxSpeechStandard.Items.Clear();
            foreach (var speechStandard in this.standard.SpeechStandards)
            {
                this.comboBoxSpeechStandard.Items.Add(speechStandard);
            }

            this.comboBoxSpeechStandard.SelectedItem = this.standard.CurrentSpeechStandard;

            this.comboBoxMethod.SelectedItem = this.standard.CalibrationMethod;
        }

        /// <summary>
        /// Only hardware is cleared; standard and calibrationSetup keep the previous device's
        /// interfaces until the next Activate replaces them.
        /// </summary>
        public void Deactivate()
        {
            this.hardware = null;
        }

        public override string ToString()
        {
            return "Standard";
        }

        private void comboBoxToneStandard_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            string newTone = (string)this.comboBoxToneStandard.SelectedItem;

            // An equal value means the selection came from Activate restoring the current
            // standard. A null value occurs while Items.Clear empties the list. Either way nothing
            // is written and ValuesChanged is not raised.
            if (this.standard.CurrentToneStandard == newTone || string.IsNullOrEmpty(newTone))
            {
                return;
            }

            this.standard.CurrentToneStandard = newTone;
            this.ValuesChanged();
        }

        private void comboBoxSpeechStandard_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            string newSpeech = (string)this.comboBoxSpeechStandard.SelectedItem;

            // Same guard as for tone standards: it skips reselection of the current value and the
            // null selection seen while the list is being cleared.
            if (this.standard.CurrentSpeechStandard == newSpeech || string.IsNullOrEmpty(newSpeech))
            {
                return;
            }

            this.standard.CurrentSpeechStandard = newSpeech;
            this.ValuesChanged();
        }

        private void comboBoxMethod_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list holds only the two LevelMode values added in the constructor, so the
            // unboxing cast matches the item type.
            LevelMode calMethod = (LevelMode)this.comboBoxMethod.SelectedItem;

            // For example, Activate selecting Auto on a device already set to Auto ends here
            // without notifying listeners.
            if (calMethod == this.standard.CalibrationMethod)
            {
                return;
            }

            this.standard.CalibrationMethod = calMethod;
            this.ValuesChanged();
        }

        private void buttonViewToneStandard_Click(object sender, RoutedEventArgs e)
        {
            this.ShowStandard(true);
        }

        private void buttonViewSpeechStandard_Click(object sender, RoutedEventArgs e)
        {
            this.ShowStandard(false);
        }

        /// <summary>
        /// isTone is true from the tone button and false from the speech button, and it tells the
        /// window which standard to display. ShowDialog blocks until the window closes.
        /// </summary>
        private void ShowStandard(bool isTone)
        {
            new StandardWindow(this.GetSupportedTransducerTypes(), this.standard, isTone, this.calibrationSetup.FreeFieldSetup, this.showWhiteNoiseSpeech).ShowDialog();
        }

        private IEnumerable<TransducerType> GetSupportedTransducerTypes()
        {
            // The supported transducer types are queried for the right phone output only, and that
            // one list is passed to the window for both tone and speech.
            return this.calibrationSetup.GetSupportedTransducerTypes(OutputTransducer.PhoneRight);
        }

        private void comboBoxLevel_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!this.hardware.GetFeatureSupported("IAudiometerStandard.PreferredCalibrationLevel"))
            {
                return;
            }

            // The device's current level is passed along with the selection request. A result
            // equal to the current level, such as after Activate's SetSelectedEnumWrapper, leaves
            // the device unchanged.
            var newLevel = this.comboBoxLevel.GetSelectedEnumWrapper(this.standard.PreferredCalibrationLevel);
            if (newLevel == this.standard.PreferredCalibrationLevel)
            {
                return;
            }

            this.standard.PreferredCalibrationLevel = newLevel;
            this.ValuesChanged();
        }
    }
}
