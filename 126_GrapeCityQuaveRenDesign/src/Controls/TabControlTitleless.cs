/*
 * Hides the tab strip at run time, so the pages fill the whole control, but keeps it in the
 * designer.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
    internal class TabControlTitleless : TabControl
    {
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x1328 && !DesignMode)
            { // TCM_ADJUSTRECT 
                // Returning before base.WndProc leaves the rectangle unadjusted, so the pages
                // cover the tab area.
                m.Result = new System.IntPtr(1);
                return;
            }
            base.WndProc(ref m);
        }
    }
}
