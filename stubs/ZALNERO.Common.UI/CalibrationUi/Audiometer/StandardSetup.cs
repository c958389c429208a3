// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the audiometer's "Standard" page (003's WPF
// Audiometer/StandardSetup is the guide): the tone standard, the speech standard, the calibration method and, where the
// device offers it, the preferred calibration level; each choice is stored on the device. "View..." shows the chosen
// standard's values.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.UI.CalibrationUi.Audiometer
{
    public class StandardSetup : CalibrationControl, ICalibrationControl
    {
        private const string PreferredLevelFeature = "IAudiometerStandard.PreferredCalibrationLevel";
        private readonly ComboBox comboBoxToneStandard = new ComboBox();
        private readonly ComboBox comboBoxSpeechStandard = new ComboBox();
        private readonly ComboBox comboBoxMethod = new ComboBox();
        private readonly ComboBox comboBoxLevel = new ComboBox();
        private readonly Button buttonViewToneStandard = new Button { Text = "View..." };
        private readonly Button buttonViewSpeechStandard = new Button { Text = "View..." };
        private readonly Panel panelTone, panelSpeech, panelLevel;
        private IGeneralHardware hardware;
        private IAudiometerStandard standard;
        private ICalibrationSetup calibrationSetup;

        public event ValuesChangedDelegate ValuesChanged = () => { };

        public StandardSetup()
        {
            BackColor = Color.Teal;
            panelTone = AddRow(0, "Tone standard:", comboBoxToneStandard, buttonViewToneStandard);
            panelSpeech = AddRow(1, "Speech standard:", comboBoxSpeechStandard, buttonViewSpeechStandard);
            AddRow(2, "Calibration method:", comboBoxMethod, null);
            panelLevel = AddRow(3, "Calibration level:", comboBoxLevel, null);
            comboBoxMethod.Items.Add(new Choice<LevelMode>(LevelMode.Auto, "Auto"));
            comboBoxMethod.Items.Add(new Choice<LevelMode>(LevelMode.Manual, "Manual"));
            comboBoxToneStandard.SelectedIndexChanged += comboBoxToneStandard_SelectedIndexChanged;
            comboBoxSpeechStandard.SelectedIndexChanged += comboBoxSpeechStandard_SelectedIndexChanged;
            comboBoxMethod.SelectedIndexChanged += comboBoxMethod_SelectedIndexChanged;
            comboBoxLevel.SelectedIndexChanged += comboBoxLevel_SelectedIndexChanged;
            buttonViewToneStandard.Click += (s, e) => ShowStandard(true);
            buttonViewSpeechStandard.Click += (s, e) => ShowStandard(false);
        }

        public void Activate(IGeneralHardware newHardware)
        {
            hardware = newHardware;
            standard = newHardware.GetInterface<IAudiometerStandard>();
            calibrationSetup = newHardware.GetInterface<ICalibrationSetup>();

            // Selecting the device's values raises the handlers, which find them already stored and write nothing.
            Fill(panelTone, comboBoxToneStandard, standard.ToneStandards, standard.CurrentToneStandard);
            Fill(panelSpeech, comboBoxSpeechStandard, standard.SpeechStandards, standard.CurrentSpeechStandard);

            bool preferredLevelSetup = hardware.GetFeatureSupported(PreferredLevelFeature);
            panelLevel.Visible = preferredLevelSetup;
            comboBoxLevel.Items.Clear();
            comboBoxLevel.Items.Add(new Choice<PreferredCalibrationLevel>(PreferredCalibrationLevel.Db60Hl, "60 dB HL"));
            if (preferredLevelSetup)
            {
                comboBoxLevel.Items.Add(new Choice<PreferredCalibrationLevel>(PreferredCalibrationLevel.PeakDbSpl, "Peak dB SPL"));
            }
            Select(comboBoxLevel, preferredLevelSetup ? standard.PreferredCalibrationLevel : PreferredCalibrationLevel.Db60Hl);
            Select(comboBoxMethod, standard.CalibrationMethod);
        }

        public override void Deactivate()
        {
            hardware = null;
            base.Deactivate();
        }

        public override string ToString()
        {
            return "Standard";
        }

        private void comboBoxToneStandard_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string newTone = (string)comboBoxToneStandard.SelectedItem;
            if (standard.CurrentToneStandard == newTone || string.IsNullOrEmpty(newTone))
            {
                return;
            }
            standard.CurrentToneStandard = newTone;
            ValuesChanged();
        }

        private void comboBoxSpeechStandard_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            string newSpeech = (string)comboBoxSpeechStandard.SelectedItem;
            if (standard.CurrentSpeechStandard == newSpeech || string.IsNullOrEmpty(newSpeech))
            {
                return;
            }
            standard.CurrentSpeechStandard = newSpeech;
            ValuesChanged();
        }

        private void comboBoxMethod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var method = comboBoxMethod.SelectedItem as Choice<LevelMode>;
            if (method == null || method.Value == standard.CalibrationMethod)
            {
                return;
            }
            standard.CalibrationMethod = method.Value;
            ValuesChanged();
        }

        private void comboBoxLevel_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var level = comboBoxLevel.SelectedItem as Choice<PreferredCalibrationLevel>;
            if (hardware == null || level == null || !hardware.GetFeatureSupported(PreferredLevelFeature))
            {
                return;
            }
            standard.PreferredCalibrationLevel = level.Value;
        }

        private void ShowStandard(bool isTone)
        {
            // The right phone's list holds every transducer type the device's earphones take.
            using (var window = new StandardWindow(calibrationSetup.GetSupportedTransducerTypes(OutputTransducer.PhoneRight), standard, isTone))
            {
                window.ShowDialog(this);
            }
        }

        private static void Fill(Panel panel, ComboBox comboBox, IEnumerable<string> standards, string current)
        {
            panel.Visible = standards.Any();
            comboBox.Items.Clear();
            comboBox.Items.AddRange(standards.Cast<object>().ToArray());
            comboBox.SelectedItem = current;
        }

        private static void Select<T>(ComboBox comboBox, T value)
        {
            comboBox.SelectedItem = comboBox.Items.Cast<Choice<T>>().FirstOrDefault(c => Equals(c.Value, value));
        }

        private Panel AddRow(int row, string text, ComboBox comboBox, Button button)
        {
            var panel = new Panel { Location = new Point(12, 12 + row * 36), Size = new Size(460, 30) };
            panel.Controls.Add(new Label { Text = text, Location = new Point(0, 6), Size = new Size(150, 20), ForeColor = Color.White });
            comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox.SetBounds(156, 2, 200, 24);
            panel.Controls.Add(comboBox);
            if (button != null)
            {
                button.SetBounds(364, 0, 90, 28);
                panel.Controls.Add(button);
            }
            Controls.Add(panel);
            return panel;
        }
    }
}
