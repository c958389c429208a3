// Stand-in for the maker's ZALNERO.Common.CommonWpfTools.DialogHelper (library not in this repository): the
// standard file dialogs, for view models.
using System.Linq;
using Microsoft.Win32;

namespace ZALNERO.Common.CommonWpfTools
{
    public class DialogHelper
    {
        /// <summary>Asks for a file to save to: filters are {description, extension} pairs, filterIndex the one
        /// chosen first (from 0); overwritePrompt asks before an existing file is replaced. The chosen path, or null
        /// when cancelled.</summary>
        public virtual string PromptSaveFile(string[][] filters, bool overwritePrompt, string fileName, int filterIndex)
        {
            var dialog = new SaveFileDialog
            {
                Filter = string.Join("|", filters.Select(filter => $"{filter[0]} (*.{filter[1]})|*.{filter[1]}")),
                FilterIndex = filterIndex + 1,
                DefaultExt = filters.Length > 0 ? filters[filterIndex][1] : "",
                OverwritePrompt = overwritePrompt,
                FileName = fileName
            };
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
