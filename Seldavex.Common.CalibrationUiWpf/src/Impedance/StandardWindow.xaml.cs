/*
 * Lists the calibration entries that an impedance standard gives for a chosen transducer type, and
 * can export them as a tab-separated text file. The constructor fills the transducer combo box.
 * When the selection changes, the entries for that type are read through the value cache, wrapped
 * in SignalWrapper and put into the list view. Export reads the list view items back, so it writes
 * whatever the last selection loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZALNERO.Common.GeneralHardware.Impedance;
using Calibration = ZALNERO.Common.GeneralHardware.Impedance.Calibration;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using Seldavex.Common.CalibrationUiWpf.Properties;
using Microsoft.Win32;
using System.IO;
using System.Globalization;

namespace Seldavex.Common.CalibrationUiWpf.Impedance
{
    public partial class StandardWindow : Window
    {
        readonly Calibration.IImpedanceStandard standard;

        /// <summary>
        /// Keyed by transducer type. GetCalibrationInfos is passed in as the function that produces
        /// the entry list for a key, and OnSelectionChanged reads the list through the indexer.
        /// </summary>
        readonly ValueCache<Calibration.TransducerType, IList<Calibration.CalibrationInfo>> calibrationInfos;

        private StandardWindow()
        {
            InitializeComponent();
            calibrationInfos = new ValueCache<Calibration.TransducerType, IList<Calibration.CalibrationInfo>>(GetCalibrationInfos);
        }

        /// <summary>
        /// Unknown is left out of the combo box, and index 0 selects the first remaining type, so
        /// the window opens with a transducer chosen.
        /// </summary>
        public StandardWindow(IEnumerable<Calibration.TransducerType> transducerTypes, Calibration.IImpedanceStandard standard)
            : this()
        {
            this.standard = standard;
            comboBoxTransducerType.SetEnumWrappers(transducerTypes.Where(type => type != Calibration.TransducerType.Unknown));
            comboBoxTransducerType.SelectedIndex = 0;
        }

        IList<Calibration.CalibrationInfo> GetCalibrationInfos(Calibration.TransducerType transducerType)
        {
            var outputTransducer = GetOutputTransducer(transducerType);
            // Without a standard the list is empty, so the list view shows nothing and export
            // writes only its two heading lines.
            if (standard == null)
            {
                return new Calibration.CalibrationInfo[0];
            }
            return standard.GetCalibrationInfos(transducerType, outputTransducer).ToArray();
        }

        /// <summary>
        /// Ta13, B81 and Et3a map to TDH49; every other type, Unknown included, maps to DD45.
        /// </summary>
        static Calibration.OutputTransducer GetOutputTransducer(Calibration.TransducerType transducerType)
        {
            switch (transducerType)
            {
                case Calibration.TransducerType.Ta13:
                case Calibration.TransducerType.B81:
                case Calibration.TransducerType.Et3a:
                    return Calibration.OutputTransducer.TDH49;
            }
            return Calibration.OutputTransducer.DD45;
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // Returns early if the handler runs before listView has been assigned.
            if (listView == null)
            {
                return;
            }

            listView.Items.Clear();
            var selectedTransducerType = comboBoxTransducerType.GetSelectedEnumWrapper(Calibration.TransducerType.Unknown);
            listView.Items.Clear();
            listView.Items.AddRange(calibrationInfos[selectedTransducerType].Select(info => new SignalWrapper(info)));
        }

        private void buttonExport_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog()
            {
                Filter = Properties.Resources.TextFilesFilter,
                DefaultExt = "txt",
                OverwritePrompt = true,
            };
            // A cancelled or closed dialog returns without creating a file.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            try
            {
                // Writes a transducer line, a heading line, then one row per item with its label
                // and three levels. The levels use the invariant culture, so decimals use a point
                // whatever the user's locale, e.g. 7.5 rather than 7,5.
                using (var writer = new StreamWriter(dialog.OpenFile()))
                {
                    var selectedTransducerType = comboBoxTransducerType.GetSelectedEnumWrapper(Calibration.TransducerType.Unknown);
                    writer.WriteLine(string.Join("\t", "Transducer", selectedTransducerType));
                    writer.WriteLine(string.Join("\t", "Signal", "HL->SPL/RETSPL", "Max HL", "Max SPL"));
                    foreach (SignalWrapper item in listView.Items)
                    {
                        writer.WriteLine(string.Join("\t",
                            item,
                            item.Info.HlSplConversion.ToString(CultureInfo.InvariantCulture),
                            item.Info.MaxLevelHL.ToString(CultureInfo.InvariantCulture),
                            item.Info.MaxLevelSPL.ToString(CultureInfo.InvariantCulture)));
                    }
                }
            }
            catch (IOException)
            {
                // Only IOException is caught and reported; any other exception from writing
                // propagates to the caller.
                MessageBoxMaster.Show("Error exporting, acces to file denied.", "", MessageBoxButton.OK, MessageBoxImage.None);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
