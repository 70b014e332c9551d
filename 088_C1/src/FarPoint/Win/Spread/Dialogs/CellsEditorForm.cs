using System;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    /// <summary>
    /// The cells editor: a property grid over the sheet's selected cells (the active cell when none is selected); a
    /// property set in it is set on each of them. OK tells the listeners (the designer) before and after, so the edit is recorded.
    /// </summary>
    public class CellsEditorForm : DialogForm, IApplyEvents
    {
        public event EventHandler Applying;
        public event EventHandler Applied;

        public CellsEditorForm(SheetView sheet) : base("CellsEditor")
        {
            CellRange[] selections = sheet.GetSelections();
            Cell[] cells = selections.Length == 0 ? new[] { sheet.ActiveCell }
                : selections.SelectMany(r => Enumerable.Range(System.Math.Max(0, r.Row), r.Row < 0 ? sheet.RowCount : r.RowCount)
                    .SelectMany(row => Enumerable.Range(System.Math.Max(0, r.Column), r.Column < 0 ? sheet.ColumnCount : r.ColumnCount)
                        .Select(column => sheet.Cells[row, column]))).ToArray();
            AddField(null, new PropertyGrid { Width = 360, Height = 400, SelectedObjects = cells });
        }

        protected override bool Apply()
        {
            Applying?.Invoke(this, EventArgs.Empty);
            Applied?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }
}
