/*
 * Keeps the columns of a grid that sits in a parent table cell in step with the table's columns.
 * EnabledSynchronizationColumnWithParent finds the table cell hosting this grid's designer. It
 * matches the grid's column count and widths to the table columns that cell covers, then
 * subscribes to the table's add, remove and resize events. Each handler maps the table column
 * index into the grid and repeats the operation or width copy, and FixDesignerBounds runs after
 * each one. Dispose removes the same three subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Operations;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid
{
    internal class GridSynchronizer : IDisposable
    {
        private readonly GridViewModel _gridViewModel;

        public bool IsEnabled { get; private set; }

        public GridSynchronizer(GridViewModel gridViewModel)
        {
            _gridViewModel = gridViewModel;
        }

        private TableDesigner GetTable()
        {
            return _gridViewModel.Designer.Parent as TableDesigner;
        }

        /// <summary>
        /// Runs only for designers whose parent is a grid. IsEnabled is set even when the parent is
        /// not a TableDesigner, in which case no events are subscribed.
        /// </summary>
        public void EnabledSynchronizationColumnWithParent()
        {
            if (!_gridViewModel.Designer.IsParentGrid)
            {
                return;
            }

            IsEnabled = true;

            var table = GetTable();

            if (table != null)
            {
                // The table cell hosting this grid is the one whose Designer is this grid's
                // designer.
                var matrixItem = ((IGridUIAdapter)table).Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);

                SyncColumnsCount(matrixItem.NumberOfColumns);
                SyncColumnsWidth(
                    table.ReportItem.TableColumns.Select(c => c.Width).ToList(),
                    matrixItem.FirstColumn,
                    matrixItem.LastColumn);

                _gridViewModel.FixDesignerBounds();

                table.OnAddedColumn += OnAddedColumn;
                table.OnRemovedColumn += OnRemovedColumn;
                table.OnResized += OnResized;
            }
        }

        private void OnAddedColumn(int index)
        {
            var table = GetTable();

            if (table != null)
            {
                var matrixItem = ((IGridUIAdapter)table).Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                // Additions from FirstColumn up to one past LastColumn are mirrored, which lets a
                // column appended right after the cell's last column reach the grid; other indices
                // are ignored.
                if (matrixItem == null || matrixItem.FirstColumn > index || matrixItem.LastColumn + 1 < index)
                {
                    return;
                }

                // Converts the table index to a grid index. For example, with FirstColumn 2, table
                // index 4 becomes grid column 2.
                var innerIndex = Math.Abs(matrixItem.FirstColumn - index);

                _gridViewModel.PerformOperation(() => GridOperations.AddColumn(_gridViewModel, innerIndex), false);

                // Widths are recopied after the insert so every grid column again matches its
                // table column.
                SyncColumnsWidth(
                    table.ReportItem.TableColumns.Select(c => c.Width).ToList(),
                    matrixItem.FirstColumn,
                    matrixItem.LastColumn);
            }

            _gridViewModel.FixDesignerBounds();
        }

        private void OnRemovedColumn(int index)
        {
            var table = GetTable();

            if (table != null)
            {
                var matrixItem = ((IGridUIAdapter)table).Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                // Only removals of a column the cell covers, FirstColumn through LastColumn, are
                // mirrored.
                if (matrixItem == null || matrixItem.FirstColumn > index || matrixItem.LastColumn < index)
                {
                    return;
                }

                var innerIndex = Math.Abs(matrixItem.FirstColumn - index);

                _gridViewModel.PerformOperation(() => GridOperations.RemoveColumn(_gridViewModel, innerIndex), false);

                SyncColumnsWidth(
                    table.ReportItem.TableColumns.Select(c => c.Width).ToList(),
                    matrixItem.FirstColumn,
                    matrixItem.LastColumn);
            }

            _gridViewModel.FixDesignerBounds();
        }

        private void OnResized(IList<Length> columnWidths)
        {
            var table = GetTable();

            if (table != null)
            {
                var matrixItem = ((IGridUIAdapter)table).Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);

                // Uses the widths the event supplies rather than rereading the table columns.
                SyncColumnsWidth(columnWidths, matrixItem.FirstColumn, matrixItem.LastColumn);
            }

            _gridViewModel.FixDesignerBounds();
        }

        /// <summary>
        /// Adds or removes columns at the end of the grid until the count equals countColumns. Each
        /// lambda reads Columns.Count when it runs, so every pass targets the current last column.
        /// </summary>
        private void SyncColumnsCount(int countColumns)
        {
            while (_gridViewModel.Columns.Count < countColumns)
            {
                _gridViewModel.PerformOperation(() => GridOperations.AddColumn(
                    _gridViewModel,
                    _gridViewModel.Columns.Count - 1),
                    false);
            }

            while (_gridViewModel.Columns.Count > countColumns)
            {
                _gridViewModel.PerformOperation(() => GridOperations.RemoveColumn(
                    _gridViewModel,
                    _gridViewModel.Columns.Count - 1),
                    false);
            }
        }

        /// <summary>
        /// Copies table widths firstIndex through lastIndex to grid columns 0 upward. For example,
        /// with firstIndex 2 and lastIndex 4, table columns 2, 3 and 4 go to grid columns 0, 1 and
        /// 2; grid indices past the column count are skipped.
        /// </summary>
        private void SyncColumnsWidth(IList<Length> widths, int firstIndex, int lastIndex)
        {
            for (var i = firstIndex; i <= lastIndex; i++)
            {
                var index = Math.Abs(firstIndex - i);
                if (index < _gridViewModel.Columns.Count)
                {
                    _gridViewModel.Columns[index].Width = widths[i];
                }
            }
        }

        /// <summary>
        /// Unsubscribes under the same parent-grid and table checks as enabling, and clears
        /// IsEnabled only when a table was found.
        /// </summary>
        public void Dispose()
        {
            if (_gridViewModel.Designer.IsParentGrid)
            {
                var table = GetTable();

                if (table != null)
                {
                    table.OnAddedColumn -= OnAddedColumn;
                    table.OnRemovedColumn -= OnRemovedColumn;
                    table.OnResized -= OnResized;

                    IsEnabled = false;
                }
            }
        }
    }
}
