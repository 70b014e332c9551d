using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Shows a system common dialog for the ribbon (the colour pickers' "More Colors" dialog), owned by the active form
    /// when there is one. Written from its callers; the dialog's own texts come from the system in the user's language.
    /// </summary>
    internal static class CommonDialogExt
    {
        internal static DialogResult ShowLocalizedDialog(CommonDialog dialog)
        {
            Form owner = Form.ActiveForm;
            return owner != null ? dialog.ShowDialog(owner) : dialog.ShowDialog();
        }
    }
}
