// Part of the ZALNERO.Common.UI.CalibrationUi stand-in: the window that shows an audiometer standard's values per
// transducer type (003's WPF Audiometer/StandardWindow is the guide): the tone signals or the other (speech) signals,
// with the reference level (HL->SPL) and the maximum and minimum levels; Export writes the list to a text file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.Common.UI.CalibrationUi.Audiometer
{
    public class StandardWindow : Form
    {
        private readonly ComboBox comboBoxTransducerType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(12, 12), Width = 200 };
        private readonly ListView listView = new ListView { View = View.Details, Location = new Point(12, 44), Size = new Size(600, 300), FullRowSelect = true };
        private readonly IAudiometerStandard standard;
        private readonly bool tone;

        public StandardWindow(IEnumerable<TransducerType> transducerTypes, IAudiometerStandard standard, bool tone)
        {
            this.standard = standard;
            this.tone = tone;
            Text = tone ? "Tone standard " + standard.CurrentToneStandard : "Speech standard " + standard.CurrentSpeechStandard;
            ClientSize = new Size(624, 390);
            StartPosition = FormStartPosition.CenterParent;
            foreach (var header in new[] { "Signal", "HL->SPL/RETSPL", "Max HL", "Max SPL", "Min HL", "Min SPL" })
            {
                listView.Columns.Add(header, header == "Signal" ? 150 : 85);
            }
            var buttonExport = new Button { Text = "Export...", Location = new Point(432, 352), Size = new Size(86, 28) };
            var buttonClose = new Button { Text = "Close", Location = new Point(526, 352), Size = new Size(86, 28), DialogResult = DialogResult.Cancel };
            buttonExport.Click += OnExport;
            CancelButton = buttonClose;
            Controls.AddRange(new Control[] { comboBoxTransducerType, listView, buttonExport, buttonClose });
            comboBoxTransducerType.SelectedIndexChanged += OnSelectionChanged;
            // None is never offered, so the first entry is a real transducer type.
            comboBoxTransducerType.Items.AddRange(transducerTypes.Where(t => t != TransducerType.None).Cast<object>().ToArray());
            if (comboBoxTransducerType.Items.Count > 0)
            {
                comboBoxTransducerType.SelectedIndex = 0;
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            listView.Items.Clear();
            var infos = standard.GetCalibrationInfo((TransducerType)comboBoxTransducerType.SelectedItem, FreeFieldMode.Off, 0);
            var linearized = infos.Any(info => info.Filter == FilterType.Linearized);
            foreach (var info in infos.Where(info => IsToneStimulus(info) == tone))
            {
                var wrapper = new SignalWrapper(info, linearized);
                listView.Items.Add(new ListViewItem(new[] { wrapper.Text }.Concat(Values(info)).ToArray()) { Tag = wrapper });
            }
        }

        /// <summary>A signal at a frequency, or narrow band noise, is a tone stimulus; speech is not.</summary>
        private static bool IsToneStimulus(CalibrationInfo info)
        {
            return info.Frequency != 0 || info.Signal == SignalType.Narrow;
        }

        private static IEnumerable<string> Values(CalibrationInfo info)
        {
            return new[] { info.HlSplConversion, info.MaxLevelHL, info.MaxLevelSPL, info.MinLevelHL, info.MinLevelSPL }
                .Select(v => v.ToString(CultureInfo.InvariantCulture));
        }

        private void OnExport(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog { Filter = "Text files (*.txt)|*.txt", DefaultExt = "txt", OverwritePrompt = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    Export(dialog.FileName);
                }
            }
        }

        /// <summary>Writes the transducer type and the shown rows, tab separated.</summary>
        private void Export(string path)
        {
            try
            {
                using (var writer = new StreamWriter(path))
                {
                    writer.WriteLine(string.Join("\t", "Transducer", comboBoxTransducerType.SelectedItem));
                    writer.WriteLine(string.Join("\t", listView.Columns.Cast<ColumnHeader>().Select(c => c.Text)));
                    foreach (ListViewItem item in listView.Items)
                    {
                        writer.WriteLine(string.Join("\t", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text)));
                    }
                }
            }
            catch (IOException)
            {
                MessageBox.Show("Error exporting, access to the file denied.", "", MessageBoxButtons.OK);
            }
        }
    }
}
