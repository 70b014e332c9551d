/*
 * Shows context menus and common dialogs; one ShowDialog overload takes a delegate that does the
 * showing and returns the DialogResult.
 */
using System;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Services
{
    internal interface IUIServiceEx
    {
        int ShowContextMenu(ContextMenuStrip menu, System.Drawing.Point pt);
        DialogResult ShowDialog(CommonDialog dlg);
        DialogResult ShowDialog(CommonDialog dlg, Func<CommonDialog, DialogResult> showDialogAction);
    }
}
