/*
 * UI helpers: show a context menu at a screen point and return an int, and show common dialogs,
 * optionally through a display function the caller supplies.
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
