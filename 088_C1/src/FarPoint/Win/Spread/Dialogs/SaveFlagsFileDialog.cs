using System;
using System.Windows.Forms;
using FarPoint.Excel;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The Save As dialog with the Excel save flags: the wrapped SaveFileDialog (Instance) picks the file; when it is
    /// an Excel file (.xls or .xlsx), a second plain form asks for the flags (SaveAsFiltered, SaveAsOneFile), which
    /// SelectedFlags gives after OK.
    /// </summary>
    public class SaveFlagsFileDialog : IDisposable
    {
        private readonly SaveFileDialog dialog = new SaveFileDialog();

        /// <summary>The wrapped file dialog; its caller sets the filter, index and name on it.</summary>
        public object Instance => dialog;

        public ExcelSaveFlags SelectedFlags { get; private set; }

        public DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = dialog.ShowDialog(owner);
            string name = dialog.FileName.ToLowerInvariant();
            if (result != DialogResult.OK || !(name.EndsWith(".xls") || name.EndsWith(".xlsx")))
                return result;
            using (var flags = new SaveFlagsForm(SelectedFlags))
            {
                result = flags.ShowDialog(owner);
                if (result == DialogResult.OK)
                    SelectedFlags = flags.Flags;
            }
            return result;
        }

        public void Dispose()
        {
            dialog.Dispose();
        }

        private sealed class SaveFlagsForm : DialogForm
        {
            private readonly CheckBox filtered, oneFile;

            public SaveFlagsForm(ExcelSaveFlags flags) : base("SaveFlags")
            {
                filtered = AddField(null, new CheckBox { Text = "SaveAsFiltered", AutoSize = true, Checked = (flags & ExcelSaveFlags.SaveAsFiltered) != 0 });
                oneFile = AddField(null, new CheckBox { Text = "SaveAsOneFile", AutoSize = true, Checked = (flags & ExcelSaveFlags.SaveAsOneFile) != 0 });
            }

            public ExcelSaveFlags Flags => (filtered.Checked ? ExcelSaveFlags.SaveAsFiltered : 0) | (oneFile.Checked ? ExcelSaveFlags.SaveAsOneFile : 0);
        }
    }
}
