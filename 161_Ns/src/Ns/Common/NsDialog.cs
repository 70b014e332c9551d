using System.Windows.Forms;

namespace Ns.Common;

/// <summary>The file dialogs of the product's exports and imports.</summary>
public static class NsDialog
{
    /// <summary>Asks where to save; the chosen path comes back in path.</summary>
    public static DialogResult ShowSavePathDialog(string filter, string title, string defaultExt, string fileName, ref string path)
    {
        using var dialog = new SaveFileDialog { Filter = filter, Title = title, DefaultExt = defaultExt, FileName = fileName, AddExtension = true, OverwritePrompt = true };
        DialogResult result = dialog.ShowDialog();
        if (result == DialogResult.OK)
            path = dialog.FileName;
        return result;
    }

    /// <summary>Asks for a file to import; the chosen path comes back in path (left as it was on cancel).</summary>
    public static DialogResult ShowImportPathDialog(string filter, string title, string defaultExt, ref string path)
    {
        using var dialog = new OpenFileDialog { Filter = filter, Title = title, DefaultExt = defaultExt, CheckFileExists = true };
        DialogResult result = dialog.ShowDialog();
        if (result == DialogResult.OK)
            path = dialog.FileName;
        return result;
    }
}
