using System;
using System.Windows.Forms;
using FarPoint.Excel;

/// <summary>
/// The ribbon's Open dialog: the wrapped OpenFileDialog (InnerDialog) picks the file; SelectedFlags are the Excel open
/// flags for RalraNo.OpenExcel. ExcelOpenFlags names no flag but NoFlagsSet, so no flags are asked for.
/// </summary>
internal class OpenFlagsFileDialog : IDisposable
{
    private readonly OpenFileDialog dialog = new OpenFileDialog();

    /// <summary>The wrapped file dialog; its caller sets or reads the file name on it.</summary>
    public object InnerDialog => dialog;

    public ExcelOpenFlags SelectedFlags { get; private set; } = ExcelOpenFlags.NoFlagsSet;

    public DialogResult ShowDialog(IWin32Window owner)
    {
        return dialog.ShowDialog(owner);
    }

    public void Dispose()
    {
        dialog.Dispose();
    }
}
