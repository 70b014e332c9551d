/*
 * Provides the grid designer's editing operations: inserting and removing columns and rows,
 * spreading sizes evenly, and merging and splitting cells. Most operations have a matching Can...
 * check, and every Can... check returns false for a null view model. Each operation changes the
 * Column, Row and Cell objects of the GridViewModel in place. Index values stay contiguous by
 * shifting neighbours, and spans are adjusted where a cell crosses the affected line. Deleted
 * cells leave both Cells and the designer's ReportItem.ReportItems and are passed to
 * DestroyComponents before ReinitializeGrid. Every changing operation ends with Update(true) and
 * then FixDesignerBounds.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Operations
{
    /// <summary>
    /// Holds no state of its own; each method reads and changes only the GridViewModel passed in
    /// and the designer and components reached through it.
    /// </summary>
    internal static class GridOperations
    {
        /// <summary>
        /// Inserts a default-width column at position index and widens the component by the same
        /// amount. Unlike the position-based overload, it never calls Fit.
        /// </summary>
        public static void AddColumn(GridViewModel viewModel, int index)
        {
            var width = viewModel.DefaultCellWidth;
            // The column just left of the insertion point decides which cells get a neighbour. For
            // index 0 there is no left column, so column 0 is used.
            var curIndex = index <= 0 ? 0 : index - 1;
            var column = new Column { Index = index, Width = width };
            foreach (var cell in viewModel.GetCellsPlasedInColumn(curIndex))
            {
                // Example: index 2 gives curIndex 1. A cell covering columns 1 to 3 ends past 1,
                // so it widens across the new column. A cell covering columns 0 to 1 ends at 1, so
                // it gets a new one-column cell with the same row and row span. For index 0 every
                // cell gets a new neighbour.
                if (index > 0 && cell.EndColumnIndex > curIndex)
                {
                    cell.ColSpan++;
                    continue;
                }
                viewModel.AddCell(1, cell.RowSpan, cell.Row, column);
            }
            // The new column is not yet in Columns, so this shift leaves its Index alone, and it
            // then lands in the gap left at index.
            foreach (Column col in viewModel.Columns)
            {
                if (col.Index >= index) col.Index++;
            }
            viewModel.Columns.Insert(index, column);
            viewModel.Designer.SetWidth(viewModel.Designer.ComponentWidth + width);
            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Inserts one default-width column beside the selection: before the lowest selected column
        /// for Left, after the highest for Right. An empty selection makes Max or Min throw
        /// InvalidOperationException.
        /// </summary>
        public static void AddColumn(GridViewModel viewModel, ColumnPosition position)
        {
            var width = viewModel.DefaultCellWidth;

            // get all selected columns from view model
            var columns = GetSelectedColumns(viewModel);

            // get max / min selected index of column in the view model
            int index = position == ColumnPosition.Right
                ? columns.Max(col => col.Index)
                : columns.Min(col => col.Index);

            // current index where new column is inserted
            int curIndex = index;

            // insert new columns after the selected column to make it look like a copy
            if (position == ColumnPosition.Right) index++;

            // the new column which is inserted next to the current selected index
            var newColumn = new Column { Index = index, Width = width };
            // Example for Right with the highest selected column at 2: a cell covering 1 to 3
            // widens, while a cell ending at 2 gets a new cell beside it. For Left, a cell that
            // starts before column 2 widens instead.
            foreach (var cell in viewModel.GetCellsPlasedInColumn(curIndex))
            {
                if ((position == ColumnPosition.Right && cell.EndColumnIndex > curIndex) ||
                    (position == ColumnPosition.Left && cell.StartColumnIndex < curIndex))
                {
                    cell.ColSpan++;
                    continue;
                }
                viewModel.AddCell(1, cell.RowSpan, cell.Row, newColumn);
            }

            if (position == ColumnPosition.Left)
            {
                // This runs before the index shift below, so it reads the selection's lowest index
                // as it was before the insert.
                KeepSelectedMember(viewModel, true);
            }

            foreach (Column col in viewModel.Columns)
            {
                if (col.Index >= index) col.Index++;
            }

            viewModel.Columns.Insert(index, newColumn);
            viewModel.Designer.SetWidth(viewModel.Designer.ComponentWidth + width);

            // In a parent grid or Fpl report, the existing sizes are rescaled to the component's
            // size, which was just enlarged.
            if (viewModel.Designer.IsParentGrid || viewModel.Designer.Component.IsFplReport())
            {
                //Fit the grid to the component size. 
                Fit(viewModel);
            }

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Mirrors the position-based AddColumn for rows. Each new cell copies the column and
        /// column span of the cell it sits under, so a cell spanning three columns gets a new
        /// three-column cell beneath it.
        /// </summary>
        public static void AddRow(GridViewModel viewModel, RowPosition position)
        {
            var height = viewModel.DefaultCellHeight;

            // get all of selected rows from view model
            var rows = GetSelectedRows(viewModel);

            // get max / min selected index of row
            int index = position == RowPosition.Below
                ? rows.Max(row => row.Index)
                : rows.Min(row => row.Index);

            // current index where new row is insert
            var curIndex = index;

            // insert new rows after the selected row to make it look like a copy
            if (position == RowPosition.Below) index++;

            // create the new row
            var newRow = new Row { Index = index, Height = height };

            // loop through each cell at the index
            foreach (var cell in viewModel.GetCellsPlasedInRow(curIndex))
            {
                // Plaed in curRow, should increase RowSpan of cell
                if ((position == RowPosition.Below && cell.EndRowIndex > curIndex) ||
                    (position == RowPosition.Above && cell.StartRowIndex < curIndex))
                {
                    // increase rowspan of cell not add new cell here
                    cell.RowSpan++;
                    continue;
                }
                // add a new cell to the new row
                viewModel.AddCell(cell.ColSpan, 1, newRow, cell.Column);
            }

            if (position == RowPosition.Above)
            {
                // keep the current row selected
                KeepSelectedMember(viewModel, false);
            }

            // loop all rows
            foreach (Row row in viewModel.Rows)
            {
                // if there's a row that has an index greater than or equal to index, increase its index by one
                if (row.Index >= index) row.Index++;
            }

            // add new row to selected index
            viewModel.Rows.Insert(index, newRow);

            // adjust component height
            viewModel.Designer.SetHeight(viewModel.Designer.ComponentHeight + height);

            if (viewModel.Designer.IsParentGrid || viewModel.Designer.Component.IsFplReport())
            {
                //Fit the grid to the component size. 
                Fit(viewModel);
            }

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// We need to fit the grid depending on parent size.
        /// </summary>
        private static void Fit(GridViewModel viewModel)
        {
            // Scales every column width by the component width divided by the columns' total.
            // Example: a component of 2880 twips with two 720-twip columns gives ratio 2, so each
            // column becomes 1440. Each Length keeps its OriginalUnit.
            var componentWidth = viewModel.Designer.ComponentWidth;
            var columnsWidthSum = viewModel.Columns.Sum(c => c.Width.ToTwips());
            var widthRatio = componentWidth.ToTwips() / columnsWidthSum;
            // A ratio of exactly 1 means the columns already fill the component, and a zero ratio
            // is left as is, so no column is set to zero width.
            if (System.Math.Abs(widthRatio) > 0 && widthRatio != 1)
            {
                foreach (var col in viewModel.Columns)
                {
                    col.Width = Length.FromTwips(col.Width.ToTwips() * widthRatio, col.Width.OriginalUnit);
                }
            }
            
            // Heights are scaled the same way against the component height, independently of the
            // width ratio.
            var componentHeight = viewModel.Designer.ComponentHeight;
            var rowsHeightSum = viewModel.Rows.Sum(c => c.Height.ToTwips());
            var heightRatio = componentHeight.ToTwips() / rowsHeightSum;
            if (System.Math.Abs(heightRatio) > 0 && heightRatio != 1)
            {
                foreach (var row in viewModel.Rows)
                {
                    row.Height = Length.FromTwips(row.Height.ToTwips() * heightRatio, row.Height.OriginalUnit);
                }
            }
        }

        /// <summary>
        /// Marks the descriptor of the lowest selected column or row with KeepSelected. It does
        /// nothing when nothing of that kind is selected.
        /// </summary>
        private static void KeepSelectedMember(GridViewModel viewModel, bool isColumnAdding)
        {
            // && binds tighter than ||, so this reads as (adding columns and none selected) or
            // (adding rows and none selected).
            if (isColumnAdding && !viewModel.SelectedColumns.Any() || !isColumnAdding && !viewModel.SelectedRows.Any())
                return;
            if (isColumnAdding)
            {
                viewModel.ColumnDescriptors[viewModel.SelectedColumns.Min(c => c.Index)].KeepSelected = true;
                return;
            }
            viewModel.RowDescriptors[viewModel.SelectedRows.Min(r => r.Index)].KeepSelected = true;
        }

        /// <summary>
        /// Distributing needs at least two selected columns; with one there is nothing to share.
        /// </summary>
        public static bool CanDistributeColumns(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            return viewModel.SelectedColumns.Count > 1;
        }

        public static bool CanDistributeRows(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            return viewModel.SelectedRows.Count > 1;
        }

        /// <summary>
        /// Gives every resizable selected column the same width while keeping their combined width.
        /// </summary>
        public static void DistributeColumnsEvenly(GridViewModel viewModel)
        {
            // Selected columns that CanSizeColumn rejects keep their widths and are left out of
            // both the total and the share.
            var selectedColumns = viewModel.SelectedColumns.Where(viewModel.CanSizeColumn).ToList();
            var selectedColumnsWidthSum = selectedColumns.Sum(x => x.Width.ToTwips());
            var width = selectedColumnsWidthSum / selectedColumns.Count;

            foreach (var column in selectedColumns)
            {
                column.Width = Length.FromTwips(width, column.Width.OriginalUnit);
            }

            // Any gap between the old total and the new one, such as from rounding in the twip
            // conversion, is added to the last column, so the selection keeps its overall width.
            var diff = selectedColumnsWidthSum - selectedColumns.Sum(x => x.Width.ToTwips());
            var lastColumn = selectedColumns.Last();
            lastColumn.Width = Length.FromTwips(lastColumn.Width.ToTwips() + diff, lastColumn.Width.OriginalUnit);

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Same as DistributeColumnsEvenly but for heights; the local named width holds the shared
        /// row height.
        /// </summary>
        public static void DistributeRowsEvenly(GridViewModel viewModel)
        {
            var selectedRows = viewModel.SelectedRows.Where(viewModel.CanSizeRow).ToList();
            var selectedRowsHeightSum = selectedRows.Sum(x => x.Height.ToTwips());
            var width = selectedRowsHeightSum / selectedRows.Count;

            foreach (var row in selectedRows)
            {
                row.Height = Length.FromTwips(width, row.Height.OriginalUnit);
            }

            var diff = selectedRowsHeightSum - selectedRows.Sum(x => x.Height.ToTwips());
            var lastRow = selectedRows.Last();
            lastRow.Height = Length.FromTwips(lastRow.Height.ToTwips() + diff, lastRow.Height.OriginalUnit);

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Merging needs at least two selected cells that together fill their bounding rectangle
        /// with no holes.
        /// </summary>
        public static bool CanMerge(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            if (viewModel.SelectedCells.Count < 2) return false;
            var cellRange = GetCellRange(viewModel.SelectedCells);
            if (!CheckShape(cellRange)) return false;
            return true;
        }

        /// <summary>
        /// Returns true only when the cells cover every position of the range's rectangle.
        /// </summary>
        private static bool CheckShape(CellRange cellRange)
        {
            // One flag per grid position in the rectangle. Example: a range from row 0 to 1 and
            // column 2 to 4 gives a 2×3 matrix.
            bool[,] mergeSourceMatrix = new bool[cellRange.EndRow - cellRange.StartRow + 1, cellRange.EndColumn - cellRange.StartColumn + 1];

            // Each cell marks every position under its spans, offset from the rectangle's top-left
            // corner. Overlapping cells just mark a position twice.
            foreach (Cell cell in cellRange.Cells)
            {
                var colIndex = cell.Column.Index - cellRange.StartColumn;
                var rowIndex = cell.Row.Index - cellRange.StartRow;
                for (int r = 0; r < cell.RowSpan; r++)
                {
                    for (int c = 0; c < cell.ColSpan; c++)
                    {
                        mergeSourceMatrix[rowIndex + r, colIndex + c] = true;
                    }
                }
            }

            var bounds0 = mergeSourceMatrix.GetUpperBound(0);
            var bounds1 = mergeSourceMatrix.GetUpperBound(1);

            // Any unmarked position is a hole. For example, selecting only diagonal cells (0,0)
            // and (1,1) leaves (0,1) and (1,0) unmarked, so the merge is refused.
            for (int k = mergeSourceMatrix.GetLowerBound(0); k <= bounds0; k++)
            {
                for (int l = mergeSourceMatrix.GetLowerBound(1); l <= bounds1; l++)
                {
                    if (mergeSourceMatrix[k, l] == false) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the smallest rectangle holding every selected cell, including its spans, and
        /// stores a copy of the list in it.
        /// </summary>
        private static CellRange GetCellRange(List<Cell> selectedCells)
        {
            var startColumn = int.MaxValue;
            var startRow = int.MaxValue;
            var endColumn = int.MinValue;
            var endRow = int.MinValue;
            foreach (Cell item in selectedCells)
            {
                startColumn = item.Column.Index < startColumn ? item.Column.Index : startColumn;
                // The end column counts the span: a cell at column 2 with ColSpan 3 ends at column
                // 4. Rows are handled the same way.
                endColumn = item.Column.Index + item.ColSpan - 1 > endColumn ? item.Column.Index + item.ColSpan - 1 : endColumn;
                startRow = item.Row.Index < startRow ? item.Row.Index : startRow;
                endRow = item.Row.Index + item.RowSpan - 1 > endRow ? item.Row.Index + item.RowSpan - 1 : endRow;
            }
            return new CellRange(startColumn, endColumn, startRow, endRow) { Cells = selectedCells.ToList() };
        }

        /// <summary>
        /// Keeps the first selected cell, deletes the rest, and stretches the kept cell over the
        /// whole range. This method does not check the range's shape; CanMerge does that.
        /// </summary>
        public static void Merge(GridViewModel viewModel)
        {
            var selectedCellRange = GetCellRange(viewModel.SelectedCells);
            var cellsForRemove = new List<IComponent>();

            var firstSelectedCell = selectedCellRange.Cells.FirstOrDefault();
            foreach (var toDelete in selectedCellRange.Cells)
            {
                var cell = toDelete;
                // The kept cell is skipped by reference so that its report item survives.
                if (ReferenceEquals(cell, firstSelectedCell)) continue;
                viewModel.Cells.Remove(cell);
                viewModel.Designer.ReportItem.ReportItems.Remove(cell.ReportItem);
                cellsForRemove.Add(toDelete.ReportItem);
            }
            // The kept cell may not be the top-left one, so it is moved to the range's first
            // column and row before its spans are set.
            firstSelectedCell.Column = viewModel.Columns.FirstOrDefault(c => c.Index == selectedCellRange.StartColumn);
            firstSelectedCell.Row = viewModel.Rows.FirstOrDefault(c => c.Index == selectedCellRange.StartRow);
            firstSelectedCell.RowSpan = selectedCellRange.EndRow - selectedCellRange.StartRow + 1;
            firstSelectedCell.ColSpan = selectedCellRange.EndColumn - selectedCellRange.StartColumn + 1;
            // Components are destroyed only after they have been taken out of Cells and
            // ReportItems, and the grid is rebuilt afterwards.
            viewModel.DestroyComponents(cellsForRemove);
            viewModel.ReinitializeGrid();
            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// At least one column must remain, so a grid with a single column, or a selection covering
        /// every column, is refused.
        /// </summary>
        public static bool CanRemoveColumns(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            var columns = GetSelectedColumns(viewModel);
            return viewModel.Columns.Count >= 2 && columns.Count < viewModel.Columns.Count;
        }

        public static bool CanRemoveRows(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            var rows = GetSelectedRows(viewModel);
            return viewModel.Rows.Count >= 2 && rows.Count < viewModel.Rows.Count;
        }

        /// <summary>
        /// Removes every selected column and every column under a selected cell, then shrinks the
        /// component by their widths, or refits it in a parent grid or Fpl report.
        /// </summary>
        public static void RemoveColumns(GridViewModel viewModel)
        {
            var width = viewModel.Designer.ComponentWidth;
            // The matrix is built once, before any removal, and is shared by every RemoveColumn
            // call below.
            var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
            var columns = GetSelectedColumns(viewModel);
            var cellsForRemove = new List<IComponent>();

            // The columns come in descending index order, so removing one shifts only higher
            // indices. Matrix positions of columns still to be removed stay valid.
            foreach (var column in columns)
            {
                cellsForRemove.AddRange(RemoveColumn(viewModel, matrix, column, size => width -= size));
            }
            viewModel.DestroyComponents(cellsForRemove);
            viewModel.ReinitializeGrid();
            if (viewModel.Designer.IsParentGrid || viewModel.Designer.Component.IsFplReport())
            {
                Fit(viewModel);
            }
            else 
            {
                viewModel.Designer.SetWidth(width);
            }
            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Removes the column found at position index in Columns, by the same steps as
        /// RemoveColumns.
        /// </summary>
        public static void RemoveColumn(GridViewModel viewModel, int index)
        {
            var width = viewModel.Designer.ComponentWidth;
            var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
            var cellsForRemove = new List<IComponent>();

            cellsForRemove.AddRange(RemoveColumn(viewModel, matrix, viewModel.Columns[index], size => width -= size));

            viewModel.DestroyComponents(cellsForRemove);
            viewModel.ReinitializeGrid();
            if (viewModel.Designer.IsParentGrid || viewModel.Designer.Component.IsFplReport())
            {
                Fit(viewModel);
            }
            else
            {
                viewModel.Designer.SetWidth(width);
            }

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Removes the column.
        /// </summary>
        /// <returns>Components to delete</returns>
        private static IEnumerable<IComponent> RemoveColumn(GridViewModel viewModel, Cell[,] matrix, Column columnForRemove, Action<Length> decreaseWidth)
        {
            var deleteComponentList = new List<IComponent>();
            var rowsCount = matrix.GetLength(0);
            var rowIndex = 0;
            // Walks the removed column top to bottom, handling each cell that touches it once.
            while (rowIndex < rowsCount)
            {
                var cellForProcessing = matrix[rowIndex, columnForRemove.Index];
                if (cellForProcessing != null)
                {
                    // A cell anchored here that spans more columns survives: its anchor moves one
                    // column right and it loses one column of span. A one-column cell is deleted.
                    if (cellForProcessing.ColSpan > 1)
                    {
                        var parentColumns = viewModel.Columns;
                        // The next column is found by list position, so this relies on the Columns
                        // list order matching the Index values.
                        cellForProcessing.Column = parentColumns[cellForProcessing.Column.Index + 1];
                        cellForProcessing.ColSpan--;
                    }
                    else
                    {
                        //we should delete the cell
                        viewModel.Cells.Remove(cellForProcessing);
                        viewModel.Designer.ReportItem.ReportItems.Remove(cellForProcessing.ReportItem);
                        deleteComponentList.Add(cellForProcessing.ReportItem);
                    }
                }
                else
                {
                    // A null position is covered by a span from a cell anchored further left in
                    // this row. The nearest such cell loses one column of span.
                    for (var leftColumnIndex = columnForRemove.Index - 1; leftColumnIndex >= 0; leftColumnIndex--)
                    {
                        cellForProcessing = matrix[rowIndex, leftColumnIndex];
                        if (cellForProcessing != null)
                        {
                            cellForProcessing.ColSpan--;
                            break;
                        }
                    }
                }
                // Rows under a multi-row cell are skipped. Example: a cell at row 0 with RowSpan 3
                // moves the walk straight to row 3.
                if (cellForProcessing.RowSpan > 1)
                {
                    rowIndex += cellForProcessing.RowSpan - 1;
                }
                rowIndex++;
            }
            viewModel.Columns.Remove(columnForRemove);
            // The column's descriptor is queued for destruction only when descriptors exist. It is
            // looked up by the removed column's Index.
            if (viewModel.ColumnDescriptors.Count > 0)
            {
                deleteComponentList.Add(viewModel.ColumnDescriptors[columnForRemove.Index]);
            }
            // Higher columns move down by one so that indices stay contiguous.
            foreach (GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.Column col in viewModel.Columns)
            {
                if (col.Index > columnForRemove.Index) col.Index--;
            }

            // Reports the removed width to the caller, whose callback subtracts it from the
            // running component width.
            decreaseWidth(columnForRemove.Width);
            return deleteComponentList;
        }

        /// <summary>
        /// Combines the selected columns with every column spanned by a selected cell, removes
        /// duplicates, and orders the result from highest index to lowest.
        /// </summary>
        private static List<GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.Column> GetSelectedColumns(GridViewModel viewModel)
        {
            var columns = viewModel.SelectedColumns;
            foreach (var selectedCell in viewModel.SelectedCells)
            {
                for (int i = selectedCell.StartColumnIndex; i <= selectedCell.EndColumnIndex; i++)
                {
                    columns.Add(viewModel.Columns[i]);
                }
            }
            // Distinct drops columns that are both selected and under a selected cell, so each
            // column is removed at most once.
            return columns.Distinct().OrderByDescending(x => x.Index).ToList();
        }

        /// <summary>
        /// Row counterpart of RemoveColumns, with the same single shared matrix and descending
        /// order.
        /// </summary>
        public static void RemoveRows(GridViewModel viewModel)
        {
            var height = viewModel.Designer.ComponentHeight;
            var matrix = GetMatrix(viewModel.Cells, viewModel.Rows.Count, viewModel.Columns.Count);
            var rows = GetSelectedRows(viewModel);
            var cellsForRemove = new List<IComponent>();

            foreach (var row in rows)
            {
                cellsForRemove.AddRange(RemoveRow(viewModel, matrix, row, size => height -= size));
            }

            viewModel.DestroyComponents(cellsForRemove);
            viewModel.ReinitializeGrid();
            if (viewModel.Designer.IsParentGrid || viewModel.Designer.Component.IsFplReport())
            {
                Fit(viewModel);
            }
            else
            {
                viewModel.Designer.SetHeight(height);
            }

            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Mirrors RemoveColumn across one row: anchored multi-row cells move down a row and lose
        /// one row of span, one-row cells are deleted, and spans from above shrink.
        /// </summary>
        private static IEnumerable<IComponent> RemoveRow(GridViewModel viewModel, Cell[,] matrix,
            Row rowForRemove, Action<Length> decreaseHeight)
        {
            var deleteComponentList = new List<IComponent>();
            var colCount = matrix.GetLength(1);
            var colIndex = 0;
            while (colIndex < colCount)
            {
                // Walks the removed row left to right, using the same matrix built before any
                // removal.
                var cellForProcessing = matrix[rowForRemove.Index, colIndex];
                if (cellForProcessing != null)
                {
                    if (cellForProcessing.RowSpan > 1)
                    {
                        var parentRows = viewModel.Rows;
                        cellForProcessing.Row = parentRows[cellForProcessing.Row.Index + 1];
                        cellForProcessing.RowSpan--;
                    }
                    else
                    {
                        //we should delete the cell
                        viewModel.Cells.Remove(cellForProcessing);
                        viewModel.Designer.ReportItem.ReportItems.Remove(cellForProcessing.ReportItem);
                        deleteComponentList.Add(cellForProcessing.ReportItem);
                    }
                }
                else
                {
                    // A null position is covered by a span from a cell anchored higher in this
                    // column, and the nearest such cell loses one row of span.
                    for (var upIndex = rowForRemove.Index - 1; upIndex >= 0; upIndex--)
                    {
                        cellForProcessing = matrix[upIndex, colIndex];
                        if (cellForProcessing != null)
                        {
                            cellForProcessing.RowSpan--;
                            break;
                        }
                    }
                }
                // Columns under a multi-column cell are skipped so that the cell is handled only
                // once.
                if (cellForProcessing.ColSpan > 1)
                {
                    colIndex += cellForProcessing.ColSpan - 1;
                }
                colIndex++;
            }

            viewModel.Rows.Remove(rowForRemove);
            // Unlike the column version, the row descriptor is taken without checking that any
            // descriptors exist.
            deleteComponentList.Add(viewModel.RowDescriptors[rowForRemove.Index]);
            foreach (GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.Row row in viewModel.Rows)
            {
                if (row.Index > rowForRemove.Index) row.Index--;
            }

            decreaseHeight(rowForRemove.Height);
            return deleteComponentList;
        }

        /// <summary>
        /// Row counterpart of GetSelectedColumns, ordered from highest index to lowest for the same
        /// reason.
        /// </summary>
        private static List<GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models.Row> GetSelectedRows(GridViewModel viewModel)
        {
            var rows = viewModel.SelectedRows;
            foreach (var selectedCell in viewModel.SelectedCells)
            {
                for (int i = selectedCell.StartRowIndex; i <= selectedCell.EndRowIndex; i++)
                {
                    rows.Add(viewModel.Rows[i]);
                }
            }
            return rows.Distinct().OrderByDescending(x => x.Index).ToList();
        }
        /// <summary>
        /// Places each cell only at its top-left anchor. Positions covered by a span stay null,
        /// which is how RemoveColumn and RemoveRow detect spans from the left or above.
        /// </summary>
        private static Cell[,] GetMatrix(IEnumerable<Cell> cells, int rowCount, int colCount)
        {
            var result = new Cell[rowCount, colCount];
            foreach (var cell in cells)
            {
                result[cell.Row.Index, cell.Column.Index] = cell;
            }
            return result;
        }

        /// <summary>
        /// Splitting is offered when any selected cell spans more than one column or row.
        /// </summary>
        public static bool CanSplit(GridViewModel viewModel)
        {
            if (viewModel == null) return false;
            return viewModel.SelectedCells.Any(cell => cell.ColSpan > 1 || cell.RowSpan > 1);
        }

        /// <summary>
        /// Breaks each selected spanning cell into one-column, one-row cells, each styled like the
        /// original.
        /// </summary>
        public static void Split(GridViewModel viewModel)
        {
            // Example: a cell at row 1, column 2 with RowSpan 2 and ColSpan 2 gains three new
            // cells, at (1,3), (2,2) and (2,3).
            var cellsToSplit = viewModel.SelectedCells.Where(cell => cell.ColSpan > 1 || cell.RowSpan > 1);
            foreach (var cell in cellsToSplit)
            {
                // walk through the rows covered by the cell
                for (int rowIndex = cell.StartRowIndex; rowIndex <= cell.EndRowIndex; rowIndex++)
                {
                    // walk through the columns covered by the cell
                    for (int colIndex = cell.StartColumnIndex; colIndex <= cell.EndColumnIndex; colIndex++)
                    {
                        // skip the position of the original cell
                        if (cell.Column.Index == colIndex && cell.Row.Index == rowIndex) continue;
                        
                        // add a cell first
                        var spliteCell = new Cell(viewModel.Columns[colIndex], viewModel.Rows[rowIndex],
                                                  viewModel.Designer.Host,viewModel.StyledReportItem(cell.ReportItem.Style))
                        { ColSpan = 1, RowSpan = 1 };
                        
                        // add to report item
                        viewModel.Cells.Add(spliteCell);
                        // Each new cell is added to both Cells and the designer's ReportItems,
                        // which is the reverse of the deletions in Merge and the removals.
                        viewModel.Designer.ReportItem.ReportItems.Add(spliteCell.ReportItem);
                    }
                }
                // Once every covered position has its own cell, the original shrinks to its anchor
                // position only.
                cell.RowSpan = 1;
                cell.ColSpan = 1;
            }
            viewModel.ReinitializeGrid();
            viewModel.Update(true);
            viewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Sets where AddColumn inserts: Left puts the new column before the lowest selected
        /// column, Right after the highest.
        /// </summary>
        internal enum ColumnPosition
        {
            Left,
            Right,
        }

        /// <summary>
        /// Sets where AddRow inserts: Above puts the new row before the lowest selected row, Below
        /// after the highest.
        /// </summary>
        internal enum RowPosition
        {
            Above,
            Below,
        }
    }
}
