using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Actions;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// Carries the ribbon and the form control being placed (the command's parameter) from
        /// BeginInsertDrawingObject into the rectangle's Completed callback.
        /// </summary>
        private sealed class DrawingObjectHandler
        {
            internal RibbonBar ribbonBar;
            internal object formControl;

            internal void HandleDrawingRectangle(object sender, SelectDrawingObjectRectangleEventArgs e)
            {
                ribbonBar.OnFormControlInserted(sender, e, (FormControl)formControl);
            }
        }
    }
}
