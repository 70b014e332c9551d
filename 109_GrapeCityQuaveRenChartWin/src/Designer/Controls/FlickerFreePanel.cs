/*
 * This panel paints itself, entirely during WM_PAINT and double-buffered, so that redrawing does
 * not flicker.
 */
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{
    internal class FlickerFreePanel : Panel
    {
        public FlickerFreePanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.DoubleBuffer, true);
        }
    }
}
