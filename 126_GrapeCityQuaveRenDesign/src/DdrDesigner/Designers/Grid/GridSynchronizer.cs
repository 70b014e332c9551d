/*
 * Keeps a grid nested inside a table cell in step with the table columns that the cell spans.
 * Enabling sync matches the grid's column count and widths to the spanned table columns and then
 * subscribes to the table's column-added, column-removed and resized events. Each handler finds
 * the host cell again, changes the matching inner grid column and calls FixDesignerBounds. Dispose
 * removes those subscriptions, so the handlers run only between the enable call and disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Operations;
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

        public void EnabledSynchronizationColumnWithParent()
        {
            // Nothing happens unless the designer sits in a parent grid. IsEnabled is set even
            // when the parent is not a TableDesigner, in which case no handlers are attached.
            if (_gridViewModel.Designer.IsParentGrid)
            {
                IsEnabled = true;
                TableDesigner table = GetTable();
                if (table != null)
                {
                    // The host cell is found by matching its Designer to this grid's designer.
                    var cell = table.Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                    SyncColumnsCount(cell.NumberOfColumns);
                    SyncColumnsWidth(table.ReportItem.TableColumns.Select(c => c.Width).ToList(), cell.FirstColumn, cell.LastColumn);
                    _gridViewModel.FixDesignerBounds();

                    table.OnAddedColumn += OnAddedColumn;
                    table.OnRemovedColumn += OnRemovedColumn;
                    table.OnResized += OnResized;
                }
            }
        }

        private void OnAddedColumn(int index)
        {
            TableDesigner table = GetTable();
            while (table != null)
            {
                var cell = table.Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                // An insert at LastColumn + 1 is accepted so that appending a column straight
                // after the cell still reaches the grid. For example, with a cell spanning columns
                // 2..4, index 5 gives inner index 3. Out-of-span indices return before
                // FixDesignerBounds runs.
                if (cell == null || cell.FirstColumn > index || cell.LastColumn + 1 < index)
                    return;
                var innerIndex = Math.Abs(cell.FirstColumn - index);
                _gridViewModel.PerformOperation(() =>
                {
                    GridOperations.AddColumn(_gridViewModel, innerIndex);
                }, false);
                // Widths are reloaded from every current table column, and only the cell's span is
                // copied into the grid.
                SyncColumnsWidth(table.ReportItem.TableColumns.Select(c => c.Width).ToList(), cell.FirstColumn, cell.LastColumn);
                break;
            }
            _gridViewModel.FixDesignerBounds();
        }

        private void OnRemovedColumn(int index)
        {
            TableDesigner table = GetTable();
            while (table != null)
            {
                var cell = table.Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                // Unlike insertion, a removal must lie inside FirstColumn..LastColumn.
                if (cell == null || cell.FirstColumn > index || cell.LastColumn < index)
                    return;
                var innerIndex = Math.Abs(cell.FirstColumn - index);
                _gridViewModel.PerformOperation(() =>
                {
                    GridOperations.RemoveColumn(_gridViewModel, innerIndex);
                }, false);
                SyncColumnsWidth(table.ReportItem.TableColumns.Select(c => c.Width).ToList(), cell.FirstColumn, cell.LastColumn);
                break;
            }
            _gridViewModel.FixDesignerBounds();
        }

        private void OnResized(IList<Length> columnWidths)
        {
            TableDesigner table = GetTable();
            while (table != null)
            {
                var cell = table.Cells.FirstOrDefault(c => c.Designer == _gridViewModel.Designer);
                // Here the widths come from the event argument, not from the table model.
                SyncColumnsWidth(columnWidths, cell.FirstColumn, cell.LastColumn);
                break;
            }

            _gridViewModel.FixDesignerBounds();
        }

        private void SyncColumnsCount(int countColumns)
        {
            // Adding always inserts at index Count - 1, and removing always takes the last column.
            // For example, a 2-column grid in a cell spanning 4 columns gets two inserts.
            if (countColumns > _gridViewModel.Columns.Count)
            {
                while (_gridViewModel.Columns.Count < countColumns)
                {
                    _gridViewModel.PerformOperation(() => GridOperations.AddColumn(_gridViewModel, _gridViewModel.Columns.Count - 1), false);
                }
            }
            else if (_gridViewModel.Columns.Count > countColumns)
            {
                while (_gridViewModel.Columns.Count > countColumns)
                {
                    _gridViewModel.PerformOperation(() => GridOperations.RemoveColumn(_gridViewModel, _gridViewModel.Columns.Count - 1), false);
                }
            }
        }

        private void SyncColumnsWidth(IList<Length> widths, int firstIndex, int lastIndex)
        {
            // Table index parent maps to grid column parent - firstIndex, so widths must hold an
            // entry for every index up to lastIndex.
            for (int parent = firstIndex; parent <= lastIndex; parent++)
            {
                var innerIndex = Math.Abs(firstIndex - parent);

                // Table columns past the grid's column count are skipped.
                if (innerIndex < _gridViewModel.Columns.Count)
                    _gridViewModel.Columns[innerIndex].Width = widths[parent];
            }
        }

        public void Dispose()
        {
            // Unsubscribing only happens under the same IsParentGrid and TableDesigner conditions
            // used when subscribing. Otherwise IsEnabled stays unchanged.
            if (_gridViewModel.Designer.IsParentGrid)
            {
                TableDesigner table = GetTable();
                while (table != null)
                {
                    table.OnAddedColumn -= OnAddedColumn;
                    table.OnRemovedColumn -= OnRemovedColumn;
                    table.OnResized -= OnResized;
                    IsEnabled = false;
                    break;
                }
            }
        }
    }
}
