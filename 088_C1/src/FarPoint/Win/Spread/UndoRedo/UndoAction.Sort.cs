namespace FarPoint.Win.Spread.UndoRedo
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange;

    public abstract partial class UndoAction
    {
        /// <summary>
        /// The ribbon's quick sort: the active sheet's first selected block, its rows ordered by the
        /// active column (the block's first column when the active cell is outside it), ascending or
        /// descending as the <see cref="GrapeCity.Spreadsheet.SortOrder"/> given; null for any other
        /// argument or without a selection.
        /// </summary>
        public static Action CreateSortAction(RalraNo spread, object arg)
        {
            if (!(arg is GrapeCity.Spreadsheet.SortOrder order) || spread?.ActiveSheet == null || spread.ActiveSheet.SelectionCount == 0)
                return null;
            return new SortAction(order == GrapeCity.Spreadsheet.SortOrder.Descending);
        }

        private sealed class SortAction : UndoAction
        {
            private readonly bool descending;
            private SheetView sheet;
            private CellRange block;
            private int[] order;

            public SortAction(bool descending)
            {
                this.descending = descending;
            }

            public override void PerformAction(object sender)
            {
                sheet = (sender as SpreadView)?.Sheet;
                if (sheet == null || sheet.SelectionCount == 0)
                    return;
                CellRange s = sheet.GetSelection(0);
                int row = System.Math.Max(0, s.Row), column = System.Math.Max(0, s.Column);
                int rows = s.Row < 0 ? sheet.RowCount : System.Math.Min(s.RowCount, sheet.RowCount - row);
                int columns = s.Column < 0 ? sheet.ColumnCount : System.Math.Min(s.ColumnCount, sheet.ColumnCount - column);
                if (rows < 1 || columns < 1)
                    return;
                block = new CellRange(row, column, rows, columns);
                int key = block.Contains(sheet.ActiveRowIndex, sheet.ActiveColumnIndex) ? sheet.ActiveColumnIndex : block.Column;
                sheet.Parent?.StopCellEditing();
                order = sheet.SortRows(block, key, descending);
            }

            public override bool Undo(object sender)
            {
                if (order == null)
                    return false;
                sheet.RestoreRows(block, order);
                order = null;
                return true;
            }
        }
    }
}
