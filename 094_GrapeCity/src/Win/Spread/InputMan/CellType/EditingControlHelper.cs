using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Drawing.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// EditingController helper
    /// </summary>
    internal static class EditingControlHelper
    {
        /// <summary>
        /// Does nothing when the control is not hosted inside an RalraNo; otherwise runs the
        /// grid's wrapping move to the next column.
        /// </summary>
        internal static void MoveNext(Control control)
        {
            SpreadView sheetView = GetSpreadView(control);
            if (sheetView == null) return;
            FarPoint.Win.Spread.Action action = sheetView.GetActionMap().Get(SpreadActions.MoveToNextColumnWrap);
            action.PerformAction(sheetView);
        }

        internal static void MovePrevous(Control control)
        {
            SpreadView sheetView = GetSpreadView(control);
            if (sheetView == null) return;
            FarPoint.Win.Spread.Action action = sheetView.GetActionMap().Get(SpreadActions.MoveToPreviousColumnWrap);
            action.PerformAction(sheetView);
        }

        /// <summary>
        /// The search starts at the parent, so passing the RalraNo itself finds nothing above it
        /// and yields null. Returns the root workbook view, not the sheet nearest the control.
        /// </summary>
        private static SpreadView GetSpreadView(Control control)
        {
            RalraNo spread = null;
            while (control != null)
            {
                control = control.Parent;
                if (control is RalraNo)
                {
                    spread = control as RalraNo;
                    break;
                }
            }
            if (spread == null)
            {
                return null;
            }
            return spread.GetRootWorkbook();
        }
    }
}
