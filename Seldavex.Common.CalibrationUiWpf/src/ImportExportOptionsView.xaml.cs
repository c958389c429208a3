/*
 * Shows one check box for each import/export option and returns the chosen set as combined flags.
 * The view is its own DataContext, so the XAML binds to Options. Show puts the view in an
 * OK/Cancel dialog and reads the checked boxes only after OK.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.CommonWpfTools.Extentions;

namespace Seldavex.Common.CalibrationUiWpf
{
    public partial class ImportExportOptionsView : UserControl
    {

        public ImportExportOptionsView( params ImportExportOption[] options)
        {
            Options = options;
            // Set before InitializeComponent, so the bindings see Options when the XAML is loaded.
            DataContext = this;
            InitializeComponent();
        }

        public ImportExportOption CheckedOptions
        {
            get
            {
                // Every check box found must carry an ImportExportOption in its Tag, or the cast
                // throws; checked tags A and B give A | B, and none checked gives None.
                return
                    this.FindAllChildren<CheckBox>()
                        .Where(box => box.IsChecked == true)
                        .Aggregate(ImportExportOption.None,
                            (current, checkBox) => current | (ImportExportOption) checkBox.Tag);
            }
        }

        public IEnumerable<ImportExportOption> Options { get; }
        public static ImportExportOption Show(IEnumerable<ImportExportOption> importExportOptions)
        {
            var view = new ImportExportOptionsView(importExportOptions.ToArray());
            var dialogResult = MessageBoxMaster.ShowCustom(view, Properties.Resources.ChooseImportExportSet, System.Windows.MessageBoxButton.OKCancel);
            // Cancel or closing the dialog yields None, the same result as OK with nothing
            // checked.
            return dialogResult != System.Windows.MessageBoxResult.OK ? ImportExportOption.None : view.CheckedOptions;
        }
    }
}
