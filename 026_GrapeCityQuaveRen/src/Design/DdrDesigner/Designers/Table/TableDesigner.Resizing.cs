/*
 * Adapts the table designer to the grid editing UI by answering its questions and applying its
 * edits. It chooses the command context from the current selection and collects selected cells,
 * rows and columns. It resizes rows and columns within minimum sizes, and puts a new report item
 * or a dragged data field into a cell. Shared state is the tableRows and tableColumns component
 * arrays, the cells grid and the lazily built _rowHeights and _columnWidths caches. Every per-row
 * or per-column resize ends in the Internal helpers, which write the resulting size back into
 * those caches.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	public sealed partial class TableDesigner : IGridUIAdapter
    {
        /// <summary>
        /// Rebuilds the TableColumn and TableRow components at the cell's first column and row
        /// under their existing site names, re-initialized from the same model objects. A null cell
        /// or a missing designer host does nothing, and an index outside either array skips that
        /// half.
        /// </summary>
        private void ReinitializeRowAndColumn(Cell forCell)
        {
            IDesignerHost host = GetDesignerHost();
            if (forCell == null || host == null)
                return;
            if (forCell.FirstColumn > -1 && forCell.FirstColumn < tableColumns.Length)
            {
                // The model column and site name are read before DestroyComponent, because the
                // component is replaced right after and only these values carry over to the new
                // one.
                PageReportModel.TableColumn tableColumn = tableColumns[forCell.FirstColumn].Column;
                string name = tableColumns[forCell.FirstColumn].Site.Name;
                host.DestroyComponent(tableColumns[forCell.FirstColumn]);
                tableColumns[forCell.FirstColumn] = host.CreateComponent(typeof(TableColumn), name) as TableColumn;
                tableColumns[forCell.FirstColumn].Initialize(ReportItem, tableColumn);
            }
            if (forCell.FirstRow > -1 && forCell.FirstRow < tableRows.Length)
            {
                // Group number, section, grouping and name are captured before destruction so the
                // new row gets the same place in the table and the same index.
                PageReportModel.TableRow tableRow = tableRows[forCell.FirstRow].Row;
                int groupNumber = tableRows[forCell.FirstRow].GroupNumber;
                TableSection tableSection = tableRows[forCell.FirstRow].TableSection;
                Grouping grouping = tableRows[forCell.FirstRow].Grouping;
                string name = tableRows[forCell.FirstRow].Site.Name;
                host.DestroyComponent(tableRows[forCell.FirstRow]);
                tableRows[forCell.FirstRow] = host.CreateComponent(typeof(TableRow), name) as TableRow;
                tableRows[forCell.FirstRow].Initialize(this, tableRow, tableSection, grouping, groupNumber, forCell.FirstRow);
            }
        }

        /// <summary>
        /// The order of checks decides the result: an empty selection gives the table context, and
        /// a selected row or column wins over any cells. Only after that are cell spans examined.
        /// </summary>
        Guid IGridUIAdapter.GetUIContext()
        {
            GridSelection selection = ((IGridUIAdapter)this).GetSelection();
            if (selection.IsEmpty)
                return CommandConstants.TableUIContext;
            if (SelectionService.PrimarySelection is TableRow)
                return CommandConstants.TableRowUIContext;
            if (SelectionService.PrimarySelection is TableColumn)
                return CommandConstants.TableColumnUIContext;
            var hasMultipleCell = false;
            // A cell spanning more than one row or column counts as merged; for example
            // FirstColumn 1 and LastColumn 2 gives the merged contexts.
            foreach (var cell in selection.Cells)
            {
                if (cell.FirstColumn != cell.LastColumn || cell.FirstRow != cell.LastRow)
                {
                    hasMultipleCell = true;
                    break;
                }
            }
            // Primary selections of TextItem or CustomReportItem get the plain cell contexts, and
            // any other item gets the container variants.
            var isCustomReportItem = SelectionService.PrimarySelection is TextItem
	            || SelectionService.PrimarySelection is CustomReportItem;
            if (hasMultipleCell)
            {
                return isCustomReportItem
                    ? CommandConstants.MergedTableCellUIContext
                    : CommandConstants.MergedContainerTableCellUIContext;
            }
            return isCustomReportItem
                ? CommandConstants.TableCellUIContext
                : CommandConstants.ContainerTableCellUIContext;
        }

        /// <summary>
        /// Builds a GridSelection from selected cell designers plus the indices of selected column
        /// and row components. For FPL reports it also computes the cells that hold data regions;
        /// for any other report that list stays null.
        /// </summary>
        GridSelection IGridUIAdapter.GetSelection()
        {
            var cellSelection = new List<Cell>();
            // Cells without a designer or designer component cannot be selected and are skipped.
            foreach (Cell cell in ((IGridUIAdapter)this).Cells)
            {
                if (cell == null || cell.Designer == null || cell.Designer.Component == null)
                    continue;
                if(SelectionService.GetComponentSelected(cell.Designer.Component))
                    cellSelection.Add(cell);
            }
            
            var columnSelection = new List<int>();
            // Reading ColumnWidths or RowHeights may first build the grid adapter caches, so the
            // loop bounds come from those lists.
            for (int i = 0; i < ((IGridUIAdapter)this).ColumnWidths.Count; i++)
	        {
		        if(SelectionService.GetComponentSelected(((IGridUIAdapter)this).GetComponentForColumn(i)))
                   columnSelection.Add(i);
	        }

            var rowSelection = new List<int>();
            for (int i = 0; i < ((IGridUIAdapter)this).RowHeights.Count; i++)
            {
                if(SelectionService.GetComponentSelected(((IGridUIAdapter)this).GetComponentForRow(i)))
                    rowSelection.Add(i);
            }

            IEnumerable<Cell> tableRowSelect = null;
            if (Utils.IsFplReport(Component))
            {
                // Each selected column or row is expanded into its cells, skipping null grid
                // positions. For example, selected column 2 in a three-row table yields cells
                // (0,2), (1,2) and (2,2).
                IEnumerable<Cell> colSelect = columnSelection.SelectMany(column =>
                    tableRows.Select((_, row) => cells.GetCell(row, column)).Where(cell => cell != null));
                IEnumerable<Cell> rowSelect = rowSelection.SelectMany(row =>
                    tableColumns.Select((_, column) => cells.GetCell(row, column)).Where(cell => cell != null));
                var combinedCells = new List<Cell>(cellSelection);
                combinedCells.AddRange(colSelect);
                combinedCells.AddRange(rowSelect);
                // Distinct removes cells reached through both a row and a column or selected
                // directly, and only cells whose report item is a data region remain.
                tableRowSelect = combinedCells.Distinct().Where(c => Utils.IsDataRegionEx(c.Designer.ReportItem));
            }
            return new GridSelection(cellSelection, rowSelection, columnSelection, tableRowSelect?.ToList());
        }

        /// <summary>
        /// Sets one row's height to its current height plus the increase, clamped below by the
        /// larger of minRowSize and the culture's minimum grid cell height. For example, 0.5in
        /// minus 0.4in with a 0.25in minimum gives 0.25in.
        /// </summary>
        private void IncreaseRowHeightInternal(int rowIndex, Length heightIncrease, Length minRowSize)
        {
            var tableRow = ((IGridUIAdapter)this).GetComponentForRow(rowIndex) as TableRow;
            if (tableRow == null)
                return;
                    
	        Length newMinRowSize = minRowSize > DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : DesignerCultureService.GridUIMinCellSize.Height;
	        Length newHeight = tableRow.Height + heightIncrease;
            tableRow.SetHeight(newHeight < newMinRowSize ? newMinRowSize : newHeight);
	        // The cache is refreshed from tableRow.Height after SetHeight, so _rowHeights holds
	        // the value the component actually keeps.
	        if (_rowHeights != null && rowIndex >= 0 && rowIndex < _rowHeights.Count)
		        _rowHeights[rowIndex] = tableRow.Height;
        }

        /// <summary>
        /// Resizes a set of rows. An empty or null index collection does nothing.
        /// </summary>
        void IGridUIAdapter.IncreaseRowsHeight(ICollection rowsIndex, Length heightIncrease, Length minRowSize)
        {
            if (rowsIndex == null || rowsIndex.Count == 0)
                return;

            // Inside a parent grid, the whole set goes to Utils.ResizeColumnsRowsSet with a row
            // lookup, a height getter and IncreaseRowHeightInternal as the per-row callback.
            if (IsParentGrid && _columnWidths != null)
            {
                Func<int, GridRowColumn> getItemFunc = (index) => ((IGridUIAdapter)this).GetComponentForRow(index) as TableRow;
                Func<GridRowColumn, Length> getModifyableSize = (row) => (row is TableRow tableRow) ? tableRow.Height : Length.Empty;

	            Length newMinRowSize = minRowSize > DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : DesignerCultureService.GridUIMinCellSize.Height;
                int minRowIndex = rowsIndex.Cast<int>().Min();
                int maxRowIndex = rowsIndex.Cast<int>().Max();

                // An index beyond the cached row count aborts the resize without changing any row.
                if (maxRowIndex >= _rowHeights.Count)
                    return;

                // The true flag is used only when shrinking a set that ends at the last row and
                // does not start at row 0. A set ending before the last row uses false. Other sets
                // change nothing. For example, with four rows, {2,3} shrinking takes the first
                // branch, while {0,3} or {2,3} growing takes neither.
                if (maxRowIndex == _rowHeights.Count - 1 && minRowIndex > 0 && heightIncrease.ToTwips() < 0)
                    Utils.ResizeColumnsRowsSet(rowsIndex, heightIncrease, minRowSize, newMinRowSize, true, getItemFunc, getModifyableSize, IncreaseRowHeightInternal);
                else if (maxRowIndex < _rowHeights.Count - 1)
                    Utils.ResizeColumnsRowsSet(rowsIndex, heightIncrease, minRowSize, newMinRowSize, false, getItemFunc, getModifyableSize, IncreaseRowHeightInternal);
                return;
            }

            // Outside a parent grid, each row is resized on its own. A missing TableRow returns at
            // once, leaving the later indices unchanged.
            foreach (int itemIndex in rowsIndex)
            {
                var tableRow = ((IGridUIAdapter)this).GetComponentForRow(itemIndex) as TableRow;
                if (tableRow == null)
                    return;

                // The row's own content minimum wins over the caller's minimum when larger.
                var calcMinRowSize = tableRow.GetMinHeight();
                IncreaseRowHeightInternal(itemIndex, heightIncrease, calcMinRowSize > minRowSize ? calcMinRowSize : minRowSize);
            }
        }

        /// <summary>
        /// Column counterpart of IncreaseRowHeightInternal: the width is clamped to the larger of
        /// minColumnSize and the culture's minimum cell width, then written back into
        /// _columnWidths.
        /// </summary>
        private void IncreaseColumnsWidthInternal(int columnIndex, Length widthIncrease, Length minColumnSize)
        {
            var tableColumn = ((IGridUIAdapter)this).GetComponentForColumn(columnIndex) as TableColumn;
            if (tableColumn == null)
                return;

	        Length newMinColumnSize = minColumnSize > DesignerCultureService.GridUIMinCellSize.Width ? minColumnSize : DesignerCultureService.GridUIMinCellSize.Width;
            Length newWidth = tableColumn.Width + widthIncrease;
            tableColumn.SetWidth(newWidth < newMinColumnSize ? newMinColumnSize : newWidth);
            if (_columnWidths != null && columnIndex >= 0 && columnIndex < _columnWidths.Count)
	            _columnWidths[columnIndex] = tableColumn.Width;
        }

        /// <summary>
        /// Mirrors IncreaseRowsHeight for columns. It uses the same parent-grid delegation rules,
        /// the same last-column shrink case and the same early stop on a missing column component.
        /// </summary>
        void IGridUIAdapter.IncreaseColumnsWidth(ICollection columnsIndex, Length widthIncrease, Length minColumnSize)
        {
            if (columnsIndex == null || columnsIndex.Count == 0)
                return;

            if (IsParentGrid && _columnWidths != null)
            {
                Func<int, GridRowColumn> getItemFunc = (index) => ((IGridUIAdapter)this).GetComponentForColumn(index) as TableColumn;
                Func<GridRowColumn, Length> getModifyableSize = (column) => (column is TableColumn tableColumn) ? tableColumn.Width : Length.Empty;

	            Length newMinColumnSize = minColumnSize > DesignerCultureService.GridUIMinCellSize.Width ? minColumnSize : DesignerCultureService.GridUIMinCellSize.Width;
	            int minColumnIndex = columnsIndex.Cast<int>().Min();
                int maxColumnIndex = columnsIndex.Cast<int>().Max();

                if (maxColumnIndex >= _columnWidths.Count)
	                return;

	            // Example: with five columns, shrinking {3,4} passes true, {1,2} passes false, and
	            // {0,4} changes nothing.
	            if (maxColumnIndex == _columnWidths.Count - 1 && minColumnIndex > 0 && widthIncrease.ToTwips() < 0)
		            Utils.ResizeColumnsRowsSet(columnsIndex, widthIncrease, minColumnSize, newMinColumnSize, true, getItemFunc, getModifyableSize, IncreaseColumnsWidthInternal);
	            else if (maxColumnIndex < _columnWidths.Count - 1)
		            Utils.ResizeColumnsRowsSet(columnsIndex, widthIncrease, minColumnSize, newMinColumnSize, false, getItemFunc, getModifyableSize, IncreaseColumnsWidthInternal);
	            return;
            }

            foreach (int itemIndex in columnsIndex)
            {
                var tableColumn = ((IGridUIAdapter)this).GetComponentForColumn(itemIndex) as TableColumn;
                if (tableColumn == null)
                    return;
                    
                var calcMinColumnSize = tableColumn.GetMinWidth();
                IncreaseColumnsWidthInternal(itemIndex, widthIncrease, calcMinColumnSize > minColumnSize ? calcMinColumnSize : minColumnSize);
            }
        }

        /// <summary>
        /// The column index is not used. Sizing depends only on whether the control glyph's
        /// behavior lets the glyph move, and CanSizeRow applies the same test.
        /// </summary>
        bool IGridUIAdapter.CanSizeColumn(int columnIndex)
        {
            return ControlGlyph != null && ControlGlyph.Behavior != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph);
        }

        bool IGridUIAdapter.CanSizeRow(int rowIndex)
        {
            return ControlGlyph != null && ControlGlyph.Behavior != null && ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph);
        }

        /// <summary>
        /// Swaps the content of the cell's model TableCell for reportItem inside a transaction. If
        /// the new designer's MinimalSize does not fit the cell, it restores the old items and
        /// returns false. Null arguments, or no model cell at the cell's first row and column,
        /// return false.
        /// </summary>
        bool IGridUIAdapter.AssignReportItemToCell(ReportItem reportItem, Cell cell)
        {
            if (reportItem == null || cell == null || cell.Designer == null)
                return false;
            var rows = tableRows.Select(r => r.Row).ToList();
            StartTransaction();
            try
            {
                var destroyed = false;
                TableCell tableCell = GetMatrix(rows, tableColumns.Length)[cell.FirstRow, cell.FirstColumn];
                if (tableCell == null)
                    return false;

                // The old items are copied to an array so they can be put back if the fit check
                // fails.
                var oldCellItems = tableCell.ReportItems.ToArray();
                foreach (ReportItem oldReportItem in oldCellItems)
                {
                    // Only old items with the same name as the new item are destroyed here.
                    // Because the names are equal, needReinit can be true only when the types
                    // differ.
                    if (oldReportItem.Name == reportItem.Name)
                    {
                        var needReinit = oldReportItem.GetType() != reportItem.GetType() || oldReportItem.Name != reportItem.Name;
                        Utils.DestroyRecursively(GetDesignerHost(), oldReportItem, null, needReinit);
                        destroyed = true;
                    }
                }

                // The cell is emptied before reportItem is sited and added, so it holds only the
                // new item during the fit check.
                tableCell.ReportItems.Clear();

                Utils.SiteReportComponent(GetDesignerHost(), reportItem);

                var newDesigner = GetDesignerHost().GetDesigner(reportItem) as ReportItemDesigner;
                tableCell.ReportItems.Add(reportItem);
                this.Controls.Add(newDesigner);
                var newMinSize = newDesigner.MinimalSize;

                // The fit check is skipped while an undo is running, so undo restores content
                // without regard to size. Otherwise, if either dimension of the current cell
                // designer is smaller than the new minimum, every step is reversed.
                if (!UndoService.UndoInProgress && (cell.Designer.ComponentWidth < newMinSize.Width ||
                                     cell.Designer.ComponentHeight < newMinSize.Height))
                {
                    this.Controls.Remove(newDesigner);
                    tableCell.ReportItems.Clear();
                    // Rollback re-adds the old items, destroys the new item, re-sites the
                    // same-named old items that were destroyed, and puts back the old designer if
                    // the cell still refers to that item. The finally block still ends the
                    // transaction.
                    oldCellItems.ForEach(tableCell.ReportItems.Add);
                    var destroyedOldItems = oldCellItems.Where(i => i.Name == reportItem.Name).ToArray();
                    Utils.DestroyRecursively(GetDesignerHost(), reportItem, null, true);
                    foreach (var oldItem in destroyedOldItems)
                    {
                        Utils.SiteReportComponent(GetDesignerHost(), oldItem);
                        if (cell.Designer.ReportItem == oldItem && GetDesignerHost().GetDesigner(oldItem) is ReportItemDesigner oldDesigner)
                        {
                            this.Controls.Remove(cell.Designer);
                            this.Controls.Add(oldDesigner);
                            cell.Designer = oldDesigner;
                        }
                    }
                ((IUIService)GetDesignerHost().GetService(typeof(IUIService)))
                    .ShowMessage(CommonResources.TableOperationRollbackMessage,
                                 CommonResources.TableOperationCaption, System.Windows.Forms.MessageBoxButtons.OK);
                    return false;
                }

                // A single old item with a different name is destroyed only now, after the fit
                // check passed, so a failed assignment leaves it untouched.
                if (!destroyed && oldCellItems.Length == 1)
                {
                    var reinitialize = oldCellItems[0].GetType() != reportItem.GetType() || oldCellItems[0].Name != reportItem.Name;
                    Utils.DestroyRecursively(GetDesignerHost(), oldCellItems[0], null, reinitialize);
                }
                
                this.Controls.Remove(cell.Designer);

                // AutoMergeMode is carried over from the old cell designer only when the new
                // designer is a TextBoxDesigner.
                if (newDesigner is TextBoxDesigner && cell.Designer.ShadowProperties["AutoMergeMode"] is PropertyDescriptor autoMergeModePd)
                    newDesigner.ShadowProperties["AutoMergeMode"] = autoMergeModePd;

                cell.Designer = newDesigner;
                TypeDescriptor.Refresh(reportItem);
                // Runs last so the row and column components are rebuilt after the cell's designer
                // and model have changed.
                ReinitializeRowAndColumn(cell);
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Binds a dragged report data field to the cell's designer. It does this only when that
        /// designer is an IFieldSelectorDesigner and the navigator's category is ReportData;
        /// otherwise it returns false.
        /// </summary>
        bool IGridUIAdapter.AssignDataToCell(DataObjectNavigator dataNavigator, Cell cell, Cell.DropInsertDirection direction)
        {
            if (cell == null)
                return false;

            var textBoxDesigner = cell.Designer as TextItemDesigner;
            var itemDesigner = cell.Designer;
            if (!(itemDesigner is IFieldSelectorDesigner) || dataNavigator == null || dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
                return false;

            var groupNum = tableRows[cell.FirstRow].GroupNumber;
            // Group rows and non-detail sections are treated as header or footer cells by default.
            bool insertHeaderFooterCell = groupNum != 0 || tableRows[cell.FirstRow].TableSection != TableSection.Details;
            if (insertHeaderFooterCell)
            {
                if (dataNavigator.Nodes[0].GetObject() is ISchemaField schemaField)
                {
                    // GroupNumber is one-based here: group number 2 reads TableGroups[1].
                    int groupIndex = groupNum - 1;
                    if (groupIndex >= 0 && groupIndex < ReportItem.TableGroups.Count)
                    {
                        var exp = Utils.GenerateFieldValueExpression(schemaField.Name);
                        // If that group has exactly one group expression equal, ignoring case, to
                        // the field's value expression, the cell is treated like a detail cell.
                        if (ReportItem.TableGroups[groupIndex].Grouping != null && ReportItem.TableGroups[groupIndex].Grouping.GroupExpressions != null &&
                            ReportItem.TableGroups[groupIndex].Grouping.GroupExpressions.Count == 1 && String.Compare(ReportItem.TableGroups[groupIndex].Grouping.GroupExpressions[0].Expression, exp, true) == 0)
                        {
                            insertHeaderFooterCell = false;
                        }
                    }
                }
            }

            var targetReportItemDesigner = cell.Designer;
            // needSetValue is decided before any change: the cell is in a group or non-detail row
            // and its Value is still empty. It controls whether a header cell is filled later.
            var needSetValue = (groupNum != 0 || tableRows[cell.FirstRow].TableSection != TableSection.Details) && Utils.IsEmptyExpression(targetReportItemDesigner.GetShadowProperty("Value") as ExpressionInfo);
            // The field expression, header text expression and data set name are computed before
            // the transaction starts.
            var value = Utils.GetFieldValue(ReportItem, dataNavigator, insertHeaderFooterCell, false, out var headerValue, out var dataset);

            StartTransaction();
            try
            {
                // The table's DataSetName is set only when it is still empty, so an existing
                // binding is kept.
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                {
                    SetShadowProperty(nameof(ReportItem.DataSetName), dataset);
                }
                targetReportItemDesigner.SetShadowProperty("Value", value);
                targetReportItemDesigner.SetShadowProperty("DataElementName", headerValue.Expression);

                var schemaField = dataNavigator.Nodes[0].GetObject() as ISchemaField;
                var isRightAlign = false;
                // Numeric and date fields right-align the text item if it exposes TextAlign.
                // isRightAlign applies the same alignment to the header cell below.
                if (schemaField != null && textBoxDesigner != null && Utils.IsNumericOrDateField(schemaField) && textBoxDesigner.StyleDesigner.TextAlignProperty != null)
                {
                    isRightAlign = true;
                    textBoxDesigner.StyleDesigner.TextAlignProperty.SetValue(textBoxDesigner.StyleDesigner, ExpressionInfo.FromString("Right"));
                }

                if (itemDesigner is ImageDesigner)
                {
                    // With no schema field or an array-typed field, the image comes from the
                    // database; otherwise it is External. In both cases MIMEType is set to
                    // image/bmp.
                    var imgSource = (schemaField == null || schemaField.DataType.IsArray) ? ImageSource.Database : ImageSource.External;
                    itemDesigner.SetShadowProperty("Source", imgSource);
                    itemDesigner.SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
                }
                
                if (needSetValue)
                {
                    // The header cell is filled only if it is a text item whose Value is still
                    // empty, so existing header text is never overwritten.
                    int index = GetHeaderCellIndex(cell);
                    if (index >= 0 && index < cells.Count && cells[index] != null)
                    {
                        if (cells[index].Designer is TextItemDesigner headerCellDesigner && Utils.IsEmptyExpression(headerCellDesigner.ReportItem.Value))
                        {
                            headerCellDesigner.SetShadowProperty("Value", headerValue);
                            if (isRightAlign && headerCellDesigner.StyleDesigner.TextAlignProperty != null)
                            {
                                headerCellDesigner.StyleDesigner.TextAlignProperty.SetValue(headerCellDesigner.StyleDesigner, ExpressionInfo.FromString("Right"));
                            }
                        }
                    }
                }
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

		/// <summary>
		/// Drop position is ignored, and the default insert direction is always returned.
		/// </summary>
		Cell.DropInsertDirection IGridUIAdapter.GetDropInsertDirection(Cell cell, Point point, Point prevPoint)
        {
            return Cell.DropInsertDirection.Default;
        }
        
        /// <summary>
        /// Refreshes the adapter from the model. initializeUi is read before UpdateGridAdapter, so
        /// it records whether cells and glyph were both absent before the update.
        /// </summary>
        void IGridUIAdapter.Update()
        {
            bool initializeUi = cells == null && ControlGlyph == null;
            // A table nested in a parent grid is first sized to the parent cell.
            if (IsParentGrid)
            {
                GetParentCellSize(out Length width, out Length height);
                ReportItem.Width = width;
                ReportItem.Height = height;
            }
            // The argument is false while an undo is in progress.
            UpdateGridAdapter(!UndoService.UndoInProgress);

            if (initializeUi && gridUI != null)
                gridUI.Reset(false);
        }

        /// <summary>
        /// The bounds come from the model's TableColumns count. A null slot is filled lazily by
        /// creating a TableColumn component without an explicit name and initializing it from the
        /// model column.
        /// </summary>
        object IGridUIAdapter.GetComponentForColumn(int columnIndex)
        {
            if (columnIndex < 0 || ReportItem == null || ReportItem.TableColumns.Count <= columnIndex)
                return null;
            if(tableColumns[columnIndex] == null)
            {
                tableColumns[columnIndex] = GetDesignerHost().CreateComponent(typeof(TableColumn)) as TableColumn;
                tableColumns[columnIndex].Initialize(ReportItem, ReportItem.TableColumns[columnIndex]);
            }
            return tableColumns[columnIndex];
        }
        
        /// <summary>
        /// Rows are not created on demand. Indices outside tableRows, or a missing ReportItem,
        /// return null.
        /// </summary>
        object IGridUIAdapter.GetComponentForRow(int rowIndex)
        {
            if(rowIndex < 0 || rowIndex >= tableRows.Length || ReportItem == null)
                return null;
            return tableRows[rowIndex];
        }

        /// <summary>
        /// The first read builds both caches through InitializeGridAdapter; ColumnWidths below
        /// follows the same lazy rule.
        /// </summary>
        IList<Length> IGridUIAdapter.RowHeights
        {
            get
            {
                if (_rowHeights == null)
                    InitializeGridAdapter();
                return _rowHeights;
            }
        }

        IList<Length> IGridUIAdapter.ColumnWidths
        {
            get
            {
                if (_columnWidths == null)
                    InitializeGridAdapter();
                return _columnWidths;
            }
        }
    }
}
