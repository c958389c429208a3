// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the audiometer's "Transducers" page (003's WPF
// Audiometer/SingleTransducerSetupControl is the guide for each row): per output the transducer type, chosen from the
// types the output takes, and, where SupportsSerialNumbers, its serial number. Replacing one type by another asks first;
// each change is stored on the device.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.UI.CalibrationUi.Audiometer
{
    public class TransducerSetup : CalibrationControl, ICalibrationControl
    {
        private const string WarningChangingTransducerTypeMessage =
            "The output is calibrated for the transducer type it has now. Change the type? The output must then be calibrated for the new type.";
        private readonly Dictionary<ComboBox, ITransducerSetup> setups = new Dictionary<ComboBox, ITransducerSetup>();
        private bool filling;

        public TransducerSetup()
        {
            SupportsSerialNumbers = true;
            BackColor = Color.Teal;
        }

        public bool SupportsSerialNumbers { get; set; }

        public event ValuesChangedDelegate ValuesChanged = () => { };

        public void Activate(IGeneralHardware hardware)
        {
            var calibrationSetup = hardware.GetInterface<ICalibrationSetup>();
            var information = hardware.GetInterface<ITransducerInformation>();
            filling = true;
            while (Controls.Count > 0)
            {
                Controls[0].Dispose();
            }
            setups.Clear();
            int row = 0;
            foreach (var output in calibrationSetup.SupportedOutputs)
            {
                var setup = calibrationSetup.GetTransducerSetup(output);
                int y = 12 + row++ * 36;
                Controls.Add(new Label { Text = Choice<OutputTransducer>.OutputName(output) + ":", Location = new Point(12, y + 4), Size = new Size(150, 20), ForeColor = Color.White });
                var comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(168, y), Width = 200 };
                comboBox.Items.AddRange(calibrationSetup.GetSupportedTransducerTypes(output)
                    .Select(t => (object)new Choice<TransducerType>(t, information?.GetFullName(t) ?? t.ToString())).ToArray());
                comboBox.SelectedItem = comboBox.Items.Cast<Choice<TransducerType>>().FirstOrDefault(c => c.Value == setup.TransducerType);
                comboBox.SelectedIndexChanged += comboBoxType_SelectedIndexChanged;
                setups.Add(comboBox, setup);
                Controls.Add(comboBox);
                if (SupportsSerialNumbers)
                {
                    var textBoxSerial = new TextBox { Text = setup.Serial, Location = new Point(376, y), Width = 120 };
                    textBoxSerial.TextChanged += (s, e) =>
                    {
                        if (textBoxSerial.Text != setup.Serial)
                        {
                            setup.Serial = textBoxSerial.Text;
                            ValuesChanged();
                        }
                    };
                    Controls.Add(textBoxSerial);
                }
            }
            filling = false;
        }

        public override string ToString()
        {
            return "Transducers";
        }

        private void comboBoxType_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            var comboBox = (ComboBox)sender;
            var setup = setups[comboBox];
            var selected = comboBox.SelectedItem as Choice<TransducerType>;
            if (filling || selected == null || selected.Value == setup.TransducerType)
            {
                return;
            }
            TransducerType oldType = setup.TransducerType;
            // Only replacing one real type by another asks; fitting or removing a transducer applies at once. No puts
            // the old type back, which comes here again and finds nothing changed.
            if (selected.Value != TransducerType.None && oldType != TransducerType.None &&
                MessageBox.Show(WarningChangingTransducerTypeMessage, "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
            {
                comboBox.SelectedItem = comboBox.Items.Cast<Choice<TransducerType>>().FirstOrDefault(c => c.Value == oldType);
                return;
            }
            setup.TransducerType = selected.Value;
            ValuesChanged();
        }
    }
}
