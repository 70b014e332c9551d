/*
 * Tree view that rewrites the background-erase message to zero, the null message, before default
 * processing, so the background is never cleared.
 */
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class FpTreeView : TreeView
    {
        protected override void WndProc(ref Message messg)
        {
            // Skip background erasing
            const int EraseBackground = 0x0014;
            if (EraseBackground == messg.Msg)
                messg.Msg = 0;
            base.WndProc(ref messg);
        }
    }
}
