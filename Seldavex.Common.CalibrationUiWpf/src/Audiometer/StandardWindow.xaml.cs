/*
 * A WPF window that lists calibration values from an IAudiometerStandard for one transducer type,
 * showing either tone stimuli or the other signals, depending on the tone flag. The constructor
 * fills the type combo box, leaving out NONE, and fills the angle combo with the distinct, sorted
 * free-field angles. OnSelectionChanged builds a key from the type and, for free-field types, from
 * the monaural or binaural choice and the angle. It gets that key's CalibrationInfo list through a
 * ValueCache backed by GetCalibrationInfos and shows the visible entries as SignalWrapper rows.
 * OnExport writes the rows currently shown as tab-separated text.
 */
#region Using directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZALNERO.Common.CommonWpfTools;
using ZALNERO.Common.CommonWpfTools.Extentions;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using Microsoft.Win32;
using System.Collections.Generic;
using ZALNERO.Common.CommonTools.CollectionTools;

#endregion

namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    /// <summary>
    /// Shows the Audiometer Hardware calibration data i.e. SPLRETSP's <see cref="IAudiometerStandard"/>
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1725:ParameterNamesShouldMatchBaseDeclaration")]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class StandardWindow
    {
        /// <summary>
        /// Lookup key for calibrationInfos. As a struct it uses default value equality, so two keys
        /// with the same type, mode and angle are equal.
        /// </summary>
        struct TypeFreeFieldMode
        {
            public readonly TransducerType TransducerType;
            public readonly FreeFieldMode FreeFieldMode;
            public readonly int Angle;

            public TypeFreeFieldMode(TransducerType transducerType, FreeFieldMode freeFieldMode, int angle)
            {
                TransducerType = transducerType;
                FreeFieldMode = freeFieldMode;
                Angle = angle;
            }
        }

        /// <summary>
        /// True lists tone stimuli and false lists the other signals, as decided by IsToneStimuli.
        /// </summary>
        private readonly bool tone;
        private readonly IAudiometerStandard standard;
        private readonly ValueCache<TypeFreeFieldMode, IList<CalibrationInfo>> calibrationInfos; 
        private readonly IFreeFieldSetup freeFieldSetup;
        private readonly bool showWhiteNoiseSpeech;

        /// <summary>
        /// Builds the lookup used by the public constructor, which chains to this one.
        /// </summary>
        private StandardWindow()
        {
            InitializeComponent();
            calibrationInfos = new ValueCache<TypeFreeFieldMode, IList<CalibrationInfo>>(GetCalibrationInfos);
        }

        public StandardWindow(IEnumerable<TransducerType> transducerTypes, IAudiometerStandard standard, bool tone, IFreeFieldSetup freeFieldSetup, bool showWhiteNoiseSpeech)
            : this()
        {
            this.standard = standard;
            this.tone = tone;
            this.freeFieldSetup = freeFieldSetup;
            this.showWhiteNoiseSpeech = showWhiteNoiseSpeech;

            // NONE is never offered, so the list starts at the first real type.
            comboBoxTransducerType.SetEnumWrappers(transducerTypes.Where(type => type != TransducerType.NONE));
            comboBoxTransducerType.SelectedIndex = 0;
            // Example: if speaker and OtoScan both report 0 and 90, the combo gets just 0 and 90,
            // in ascending order.
            comboBoxAngle.Items.AddRange(GetFreeFieldAngles().Distinct().OrderBy(i => i).ToArray());
            if (comboBoxAngle.Items.Count > 0)
                comboBoxAngle.SelectedIndex = 0;
        }

        /// <summary>
        /// Yields nothing without a free field setup. Otherwise it yields one angle for each of the
        /// four free-field outputs, duplicates included.
        /// </summary>
        private IEnumerable<Int32> GetFreeFieldAngles()
        {
            if (freeFieldSetup == null)
                yield break;

            yield return freeFieldSetup.GetFreeFieldAngle(OutputTransducer.FREE_FIELD_SPEAKER_0);
            yield return freeFieldSetup.GetFreeFieldAngle(OutputTransducer.FREE_FIELD_SPEAKER_90);
            yield return freeFieldSetup.GetFreeFieldAngle(OutputTransducer.FREE_FIELD_OTOSCAN_0);
            yield return freeFieldSetup.GetFreeFieldAngle(OutputTransducer.FREE_FIELD_OTOSCAN_90);
        }

        private IList<CalibrationInfo> GetCalibrationInfos(TypeFreeFieldMode typeMode)
        {
            // Without a standard, every key gives an empty list, so the window shows no rows.
            return standard != null ?
                standard.GetCalibrationInfo(typeMode.TransducerType, typeMode.FreeFieldMode, typeMode.Angle) :
                new CalibrationInfo[0];
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            // The handler can be raised before listView exists, and then it does nothing.
            if (listView == null)
                return;

            listView.Items.Clear();

            var transducerType = comboBoxTransducerType.GetSelectedEnumWrapper(TransducerType.NONE);
            // Types that are not free field always use MONORAL and angle 0, so the radio buttons
            // and the angle do not change their key.
            var freeFieldMode = FreeFieldMode.MONORAL;
            var angle = 0;
            if (IsFreeField(transducerType))
            {
                freeFieldMode = radioButtonMonoral.IsChecked == true ? FreeFieldMode.MONORAL : FreeFieldMode.BINAURAL;
                // The constructor selects the type before it fills the angles, and the angle list
                // is empty without a free field setup: with no angle selected, 0 is used.
                angle = comboBoxAngle.SelectedItem as Int32? ?? 0;
            }
            var cacheKey = new TypeFreeFieldMode(transducerType, freeFieldMode, angle);
            listView.Items.Clear();
            // Checked over the whole list, before the visibility filter, and passed to every row.
            var linearized = calibrationInfos[cacheKey].Any(info => info.Filter == FilterType.LINEAR);
            listView.Items.AddRange(calibrationInfos[cacheKey].Where(IsSignalVisible).Select(info => new SignalWrapper(info, linearized)));
            // The mode and angle controls are shown only for free-field types.
            freeFieldPanel.SetVisible(IsFreeField(transducerType));
        }

        private bool IsSignalVisible(CalibrationInfo info)
        {
            // White noise speech is hidden whenever the flag is off, whichever of tone or non-tone
            // is listed.
            if (!showWhiteNoiseSpeech && info.Signal == SignalType.WHITE_NOISE_SPEECH)
                return false;

            return IsToneStimuli(info) == tone;
        }

        private static bool IsToneStimuli(CalibrationInfo info)
        {
            // Example: an entry with Frequency 1000 counts as tone. An entry with Frequency 0 and
            // signal WHITE_NOISE_SPEECH does not, so it appears only in a non-tone window.
            return info.Frequency != 0 || info.Signal == SignalType.NARROW_BAND_NOISE || info.Signal == SignalType.WHITE_PAPER;
        }

        private static bool IsFreeField(TransducerType transducerType)
        {
            switch (transducerType)
            {
                case TransducerType.FREE_FIELD_NEARFIELD:
                case TransducerType.FREE_FIELD_SPEAKER:
                case TransducerType.FREE_FIELD_OTOSCAN:
                    return true;

                default:
                    return false;
            }
        }

        #region Export

        private void OnExport(object sender, RoutedEventArgs e)
        {
            var saveFileDialog = new SaveFileDialog { Filter = Properties.Resources.TextFilesFilter, DefaultExt = "txt", OverwritePrompt = true };
            if (saveFileDialog.ShowDialog() == true)
            {
                try
                {
                    // Disposing the writer flushes the text and closes the file stream from the
                    // dialog.
                    using (var streamWriter = new StreamWriter(saveFileDialog.OpenFile()))
                    {
                        var transducerType = comboBoxTransducerType.GetSelectedEnumWrapper(TransducerType.NONE);
                        var type = "";
                        // For free-field types the header's third field reads like "Monaural, 90
                        // degrees". For other types it is empty.
                        if (IsFreeField(transducerType))
                        {
                            type = radioButtonMonoral.IsChecked == true ? "Monaural" : "Binaural";
                            type += String.Format(", {0} degrees", comboBoxAngle.SelectedItem);
                        }
                        streamWriter.WriteLine(String.Join("\t", "Transducer", transducerType.ToString(), type));
                        streamWriter.WriteLine(String.Join("\t", "Signal", "HL->SPL/RETSPL", "Max HL", "Max SPL", "Min HL", "Min SPL"));
                        // Only the rows currently shown are exported, so hidden signals are left
                        // out.
                        foreach (SignalWrapper item in listView.Items)
                        {
                            // Levels use the invariant culture, so the decimal separator is the
                            // same on every system locale.
                            streamWriter.WriteLine(String.Join("\t", item.Text,
                                                 item.Info.HlSplConversion.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                 item.Info.MaxLevelHL.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                 item.Info.MaxLevelSPL.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                 item.Info.MinLevelHL.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                                 item.Info.MinLevelSPL.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                                 ));
                        }
                    }
                }
                catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
                {
                    // I/O errors and denied access are reported with their own message; any other
                    // exception from opening or writing the file propagates.
                    MessageBoxMaster.Show("Error exporting: " + exception.Message, "", MessageBoxButton.OK);
                }
            }
        }

        #endregion

        private void OnClose(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
