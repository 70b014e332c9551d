using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.PivotTables.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// Writes a pivot table's layout into cells through the Generate* and Fill* hooks a target
    /// (the worksheet) overrides, and totals the cache records the layout nodes select.
    /// </summary>
    internal abstract class PivotTableGenerator
    {
        private readonly PivotTable _pivotTable;
        // Shared by the totals of one generation, so nested calculated fields reuse it.
        internal CalculatedFieldCalculationContext _calculatedFieldCalculationContext;

        protected PivotTableGenerator(PivotTable pivotTable)
        {
            _pivotTable = pivotTable;
        }

        public PivotTable PivotTable => _pivotTable;

        private protected abstract double ToNumber(DateTime dateTime);
        protected abstract void FillRowLabels(int topRow, int column, int row, PivotField field, int itemIndex);
        protected abstract void FillLabels(int row, int column, Reference range, PivotField field, int itemIndex);
        protected abstract void GenerateColumnFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            int itemIndex, bool showItemValue, bool showCollapse, int indent, bool isFieldCaption);
        protected abstract void GenerateHeaderCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            PivotValue value, int indent, bool isFieldCaption = false);
        protected abstract void GenerateRowFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            int fieldItemIndex, bool showItemValue, bool showCollapse, int indent);
        protected abstract void GeneratePageFieldCell(PivotLayout pivotLayout, int row, int column, PivotField field,
            PivotValue value);
        protected abstract void GenerateRowLabelsCell(int row, int column);
        protected abstract void GenerateValueCell(int row, int column);
        protected abstract void GenerateColumnLabelsCell(int row, int column);
        protected abstract void GenerateTotalHeaderCell(PivotLayout pivotLayout, int row, int column, bool isTotalColumn,
            PivotDataField dataField);
        protected abstract void GenerateValueFieldCell(PivotLayout pivotLayout, int row, int column, double value, int numFmtId);
        protected abstract void GenerateValueFieldCell(int row, int column, string text);
        protected abstract void GenerateValueFieldCell(int row, int column, CalcError error);
        protected abstract void GenerateRowFieldLabel(int row, int column, PivotField field);
        protected abstract void GenerateHeaderSubtotalCell(PivotLayout pivotLayout, PivotField field, int row, int column, int indent,
            string label);
        protected abstract string FormatValue(PivotField field, PivotValue value);
        protected abstract string GetDisplayFieldItemCore(PivotLayoutNode layoutNode);

        /// <summary>
        /// Writes the layout with the table body's top-left at (row, column): page fields above it (one blank row
        /// between, two columns a field, blocks three columns apart as GetFilterRanges reads them), the caption row,
        /// the column items (one row a column field), the row items (a compact field shares its parent's column,
        /// indented one level a depth; an outline field takes the next column; a tabular field puts its first child
        /// on its own row), subtotals at the top (on the item's row) or bottom (a row of their own, and a column
        /// after a column item's children), blank rows, the data cells and the grand totals; sets the layout's
        /// ranges and the nodes' Range/SubtotalRange/LayoutIndex. A cell off the sheet sets CannotSpill (the hooks
        /// do so for header and value cells; page fields above row 0 here).
        /// </summary>
        public virtual void Generate(int row, int column, PivotLayout pivotLayout)
        {
            var pivotTable = _pivotTable;
            var pivotCache = pivotTable.PivotCache;
            _calculatedFieldCalculationContext = null;
            pivotLayout.RowSubheadingRanges.Clear();
            pivotLayout.RowSubheading2Ranges.Clear();
            int rowFieldCount = pivotTable.RowFieldCount, columnFieldCount = pivotTable.ColumnFieldCount;
            int dataFieldCount = pivotTable.DataFieldCount;

            // Page fields.
            int pageFieldCount = pivotTable.PageFieldCount;
            if (pageFieldCount > 0)
            {
                int wrap = pivotTable.PageFieldWrapCount;
                if (wrap == 0)
                    wrap = pivotTable.FieldCount;
                wrap = Math.Max(1, Math.Min(wrap, pageFieldCount));
                bool overThenDown = (pivotTable.Options & PivotTableOptions.PageOverThenDown) != 0;
                int blocks = overThenDown ? wrap : (pageFieldCount + wrap - 1) / wrap;
                int pageRows = overThenDown ? (pageFieldCount + wrap - 1) / wrap : wrap;
                int top = row - pageRows - 1;
                if (top < 0)
                {
                    pivotLayout.CannotSpill = true;
                    return;
                }
                pivotLayout.FilterRange = new Reference(top, column, top + pageRows - 1, column + 3 * (blocks - 1) + 1);
                for (int i = 0; i < pageFieldCount; i++)
                {
                    var pageField = pivotTable.GetPageField(i);
                    var field = pivotTable.GetField(pageField.Field);
                    int r = top + (overThenDown ? i / wrap : i % wrap);
                    int c = column + 3 * (overThenDown ? i % wrap : i / wrap);
                    GenerateHeaderCell(pivotLayout, r, c, field, new PivotValue(field.Caption), 0, true);
                    GeneratePageFieldCell(pivotLayout, r, c + 1, field, GetFilterSelectedValue(pageField, field));
                }
            }
            else
            {
                pivotLayout.FilterRange = Reference.Empty;
            }

            // The columns of the row items: a compact field stays in its parent's column.
            var rowFieldColumns = new int[rowFieldCount];
            for (int i = 1; i < rowFieldCount; i++)
            {
                rowFieldColumns[i] = rowFieldColumns[i - 1] + (pivotTable.GetRowField(i - 1).IsCompactLayout ? 0 : 1);
            }
            // No row fields beside column fields: one column still holds the corner and the grand-total caption.
            int rowLabelColumns = rowFieldCount == 0 ? (columnFieldCount > 0 ? 1 : 0) : rowFieldColumns[rowFieldCount - 1] + 1;
            int dataColumn = column + rowLabelColumns;
            bool captions = pivotTable.DisplayFieldCaptions;
            var firstDataField = dataFieldCount > 0 ? pivotTable.GetDataField(0) : null;

            // Column items.
            int captionRow = row;
            int firstItemRow = columnFieldCount > 0 && captions ? row + 1 : row;
            int lastHeaderRow = columnFieldCount > 0 ? firstItemRow + columnFieldCount - 1 : row;
            bool hasHeaderRow = columnFieldCount > 0 || dataFieldCount > 0 || captions && rowFieldCount > 0;
            var columnSlots = new List<(PivotLayoutNode Node, bool IsSubtotal)>();
            int nextColumn = dataColumn;
            var columnNodes = pivotLayout.ColumnLayoutNodes;
            int layoutIndex = 0;
            for (int i = 0; i < columnNodes._size; i++)
            {
                PlaceColumnNode(pivotLayout, columnNodes._innerArray[i], firstItemRow, lastHeaderRow, ref nextColumn, columnSlots, ref layoutIndex);
            }
            if (columnFieldCount == 0)
            {
                // No column fields: the value columns are the grand-total columns (one a data field with the values
                // along the columns), headed by the data field names.
                int count = pivotLayout.IsLayoutSummationValuesInColumnHeader() ? dataFieldCount : Math.Min(1, dataFieldCount);
                for (int i = 0; i < count; i++)
                {
                    if (pivotLayout.IsLayoutSummationValuesInColumnHeader())
                        GenerateHeaderCell(pivotLayout, row, nextColumn, null, new PivotValue(pivotTable.GetDataField(i).Name), 0);
                    columnSlots.Add((null, false));
                    nextColumn++;
                }
                pivotLayout.ColumnFieldsRange = new Reference(int.MinValue, dataColumn, int.MinValue, Math.Max(dataColumn, nextColumn - 1));
            }
            int lastColumnItem = nextColumn - 1;
            int grandTotalColumns = 0;
            if (columnFieldCount > 0 && pivotLayout.ShowGrandTotalForRows)
            {
                bool perDataField = pivotLayout.IsLayoutSummationValuesInColumnHeader() && dataFieldCount > 1;
                grandTotalColumns = perDataField ? dataFieldCount : 1;
                for (int i = 0; i < grandTotalColumns; i++)
                {
                    GenerateTotalHeaderCell(pivotLayout, firstItemRow, nextColumn + i, true, perDataField ? pivotTable.GetDataField(i) : null);
                }
                pivotLayout.GrandTotalColumnRange = new Reference(firstItemRow, nextColumn, int.MaxValue, nextColumn + grandTotalColumns - 1);
                nextColumn += grandTotalColumns;
            }
            else
            {
                pivotLayout.GrandTotalColumnRange = Reference.Empty;
            }
            int lastColumn = Math.Max(column, nextColumn - 1);
            if (columnFieldCount > 0)
            {
                pivotLayout.ColumnFieldsRange = new Reference(firstItemRow, dataColumn, lastHeaderRow, Math.Max(dataColumn, lastColumnItem));
            }

            // Caption row: the data field at the corner (one data field beside column fields), the column labels.
            pivotLayout.ShowDataFieldAtCorner = columnFieldCount > 0 && dataFieldCount == 1;
            pivotLayout.IsColumnLabelsShown = columnFieldCount > 0 && captions;
            pivotLayout.ColumnLabelsCell = CellReference.Empty;
            pivotLayout.ValuesRowCell = CellReference.Empty;
            pivotLayout.RowLabelsCell = CellReference.Empty;
            if (pivotLayout.ShowDataFieldAtCorner)
            {
                GenerateHeaderCell(pivotLayout, row, column, null, new PivotValue(firstDataField.Name), 0);
            }
            if (pivotLayout.IsColumnLabelsShown)
            {
                if (columnFieldCount == 1 && pivotLayout.IsSummationValuesPivotFieldInColumn)
                {
                    pivotLayout.ValuesRowCell = new CellReference(captionRow, dataColumn);
                    GenerateValueCell(captionRow, dataColumn);
                }
                else
                {
                    pivotLayout.ColumnLabelsCell = new CellReference(captionRow, dataColumn);
                    GenerateColumnLabelsCell(captionRow, dataColumn);
                }
            }
            if (rowFieldCount > 0 && hasHeaderRow)
            {
                pivotLayout.RowLabelsCell = new CellReference(lastHeaderRow, column);
                GenerateRowLabelsCell(lastHeaderRow, column);
            }
            pivotLayout.ColumnHeaderRowRange = hasHeaderRow ? new Reference(row, column, lastHeaderRow, lastColumn) : Reference.Empty;

            // Row items and their data cells.
            int nextRow = hasHeaderRow ? lastHeaderRow + 1 : row;
            var rowNodes = pivotLayout.RowLayoutNodes;
            layoutIndex = 0;
            if (rowFieldCount > 0)
            {
                for (int i = 0; i < rowNodes._size; i++)
                {
                    PlaceRowNode(pivotLayout, rowNodes._innerArray[i], column, rowFieldColumns, rowLabelColumns, ref nextRow, columnSlots, grandTotalColumns, ref layoutIndex);
                }
            }
            else if (dataFieldCount > 0 && !pivotLayout.ShowGrandTotalForColumns)
            {
                GenerateDataRow(pivotLayout, nextRow++, dataColumn, null, columnSlots, grandTotalColumns);
            }
            int firstDataRow = hasHeaderRow ? lastHeaderRow + 1 : row;
            pivotLayout.RowFieldsRange = rowFieldCount > 0
                ? new Reference(firstDataRow, column, Math.Max(firstDataRow, nextRow - 1), dataColumn - 1)
                : new Reference(int.MinValue, column, int.MinValue, column);

            // Grand-total rows: one a data field with the values along the rows.
            if (pivotLayout.ShowGrandTotalForColumns && dataFieldCount > 0)
            {
                bool perDataField = pivotLayout.IsLayoutSummationValuesInRowHeader();
                int count = perDataField ? dataFieldCount : 1;
                pivotLayout.GrandTotalRowRange = new Reference(nextRow, column, nextRow + count - 1, lastColumn);
                for (int i = 0; i < count; i++)
                {
                    var dataField = perDataField ? pivotTable.GetDataField(i) : null;
                    if (rowLabelColumns > 0)
                        GenerateTotalHeaderCell(pivotLayout, nextRow, column, false, dataField);
                    GenerateDataRow(pivotLayout, nextRow, dataColumn, null, columnSlots, grandTotalColumns, dataField);
                    nextRow++;
                }
            }
            else
            {
                pivotLayout.GrandTotalRowRange = Reference.Empty;
            }
            if (!pivotLayout.GrandTotalColumnRange.IsEmpty())
            {
                var range = pivotLayout.GrandTotalColumnRange;
                range.Row2 = Math.Max(range.Row, nextRow - 1);
                pivotLayout.GrandTotalColumnRange = range;
            }

            pivotLayout.Range = new Reference(row, column, Math.Max(row, nextRow - 1), lastColumn);
            pivotLayout.GrandTotalRow = -1;
            pivotLayout.GrandTotalColumn = -1;
            pivotLayout.SyncRanges();
        }

        // A column item, its children after it (one row down), then its subtotal column.
        private void PlaceColumnNode(PivotLayout pivotLayout, PivotLayoutNode node, int firstItemRow, int lastHeaderRow,
            ref int nextColumn, List<(PivotLayoutNode Node, bool IsSubtotal)> slots, ref int layoutIndex)
        {
            var field = node.Field;
            int itemRow = firstItemRow + field.Position;
            int start = nextColumn;
            node.LayoutIndex = layoutIndex++;
            GenerateColumnFieldCell(pivotLayout, itemRow, start, field, node.ItemIndex, true, node.Count > 0, 0, false);
            if (node.Count == 0 || node.IsCollapsed())
            {
                slots.Add((node, false));
                nextColumn++;
                node.Range = new Reference(itemRow, start, node.Count == 0 ? lastHeaderRow : itemRow, start);
                node.SubtotalRange = Reference.Empty;
                return;
            }
            (var children, var count) = node.GetChildNodes();
            for (int i = 0; i < count; i++)
            {
                PlaceColumnNode(pivotLayout, children[i], firstItemRow, lastHeaderRow, ref nextColumn, slots, ref layoutIndex);
            }
            node.Range = new Reference(itemRow, start, itemRow, nextColumn - 1);
            if (field.ShowSubtotals && !field.IsSummationValuesField)
            {
                GenerateHeaderSubtotalCell(pivotLayout, field, itemRow, nextColumn, 0, SubtotalLabel(node));
                node.SubtotalRange = new Reference(itemRow, nextColumn, lastHeaderRow, nextColumn);
                slots.Add((node, true));
                nextColumn++;
            }
            else
            {
                node.SubtotalRange = Reference.Empty;
            }
        }

        // A row item in its field's column: a leaf or collapsed item is one row; otherwise its children follow (on
        // the next row, or on its own for a tabular field), and its subtotal stands on its row (top) or after them.
        private void PlaceRowNode(PivotLayout pivotLayout, PivotLayoutNode node, int column, int[] fieldColumns, int labelColumns,
            ref int nextRow, List<(PivotLayoutNode Node, bool IsSubtotal)> columnSlots, int grandTotalColumns, ref int layoutIndex)
        {
            var field = node.Field;
            int c = column + fieldColumns[field.Position];
            int dataColumn = column + labelColumns;
            int itemRow = nextRow;
            int indent = field.IsCompactLayout ? node.GetLayoutHierarchyLevel() : 0;
            bool isLeaf = node.Count == 0 || node.IsCollapsed();
            node.LayoutIndex = layoutIndex++;
            GenerateRowFieldCell(pivotLayout, itemRow, c, field, node.ItemIndex, true, !isLeaf, indent);
            if (isLeaf)
            {
                node.Range = new Reference(itemRow, c, itemRow, c);
                node.SubtotalRange = Reference.Empty;
                GenerateDataRow(pivotLayout, itemRow, dataColumn, node, columnSlots, grandTotalColumns);
                nextRow++;
            }
            else
            {
                bool tabular = !field.IsCompactLayout && !field.IsOutlineForm;
                bool subtotalTop = field.SubtotalTop && !tabular;
                if (!tabular)
                    nextRow++;
                (var children, var count) = node.GetChildNodes();
                for (int i = 0; i < count; i++)
                {
                    PlaceRowNode(pivotLayout, children[i], column, fieldColumns, labelColumns, ref nextRow, columnSlots, grandTotalColumns, ref layoutIndex);
                }
                node.Range = new Reference(itemRow, c, Math.Max(itemRow, nextRow - 1), c);
                node.SubtotalRange = Reference.Empty;
                if (field.ShowSubtotals && !field.IsSummationValuesField)
                {
                    // Custom subtotals (several functions) take a row each below the children.
                    int functionCount = field.IsCustomSubtotal() ? Math.Max(1, field.FunctionCount) : 1;
                    if (subtotalTop && functionCount == 1)
                    {
                        GenerateDataRow(pivotLayout, itemRow, dataColumn, node, columnSlots, grandTotalColumns, null, 0);
                    }
                    else
                    {
                        node.SubtotalRange = new Reference(nextRow, c, nextRow + functionCount - 1, dataColumn - 1);
                        for (int i = 0; i < functionCount; i++, nextRow++)
                        {
                            GenerateHeaderSubtotalCell(pivotLayout, field, nextRow, c, indent, SubtotalLabel(node));
                            GenerateDataRow(pivotLayout, nextRow, dataColumn, node, columnSlots, grandTotalColumns, null, i);
                        }
                    }
                }
                if (!tabular)
                    pivotLayout.RowSubheadingRanges.Add(new Reference(itemRow, c, itemRow, dataColumn - 1));
            }
            if (field.InsertBlankRow && !field.IsSummationValuesField)
            {
                node.BlankRow = nextRow++;
            }
        }

        // The data cells of one row: a value under each column slot, then the grand-total columns.
        private void GenerateDataRow(PivotLayout pivotLayout, int row, int dataColumn, PivotLayoutNode rowNode,
            List<(PivotLayoutNode Node, bool IsSubtotal)> columnSlots, int grandTotalColumns, PivotDataField rowDataField = null,
            int rowSubtotalIndex = -1)
        {
            var pivotTable = _pivotTable;
            int dataFieldCount = pivotTable.DataFieldCount;
            if (dataFieldCount == 0)
                return;
            int column = dataColumn;
            for (int i = 0; i < columnSlots.Count; i++, column++)
            {
                var columnNode = columnSlots[i].Node;
                var dataField = rowDataField ?? rowNode?.DataField ?? columnNode?.DataField;
                if (dataField == null)
                {
                    // No column fields: one slot a data field, in order.
                    dataField = columnNode == null && pivotLayout.IsLayoutSummationValuesInColumnHeader() ? pivotTable.GetDataField(i) : pivotTable.GetDataField(0);
                }
                var function = rowSubtotalIndex >= 0 ? SubtotalFunction(rowNode, dataField, rowSubtotalIndex)
                    : columnSlots[i].IsSubtotal ? SubtotalFunction(columnNode, dataField, 0) : dataField.Function;
                WriteValue(pivotLayout, row, column, rowNode, columnNode, dataField, function);
            }
            for (int i = 0; i < grandTotalColumns; i++, column++)
            {
                var dataField = rowDataField ?? rowNode?.DataField ?? (grandTotalColumns > 1 ? pivotTable.GetDataField(i) : pivotTable.GetDataField(0));
                WriteValue(pivotLayout, row, column, rowNode, null, dataField,
                    rowSubtotalIndex >= 0 ? SubtotalFunction(rowNode, dataField, rowSubtotalIndex) : dataField.Function);
            }
        }

        private void WriteValue(PivotLayout pivotLayout, int row, int column, PivotLayoutNode rowNode, PivotLayoutNode columnNode, PivotDataField dataField,
            ConsolidationFunction function)
        {
            var value = CalculateValue(_pivotTable.PivotCache, pivotLayout, RecordsNode(rowNode), RecordsNode(columnNode), dataField, function);
            switch (value.Type)
            {
                case PivotValueType.Number:
                    GenerateValueFieldCell(pivotLayout, row, column, value.Number, dataField.NumberFormatId);
                    break;
                case PivotValueType.DateTime:
                    GenerateValueFieldCell(pivotLayout, row, column, ToNumber(value.DateTime), dataField.NumberFormatId);
                    break;
                case PivotValueType.Error:
                    GenerateValueFieldCell(row, column, value.Error);
                    break;
                case PivotValueType.Text:
                    GenerateValueFieldCell(row, column, value.Text);
                    break;
            }
        }

        // The function of a node's index-th subtotal, as PivotLayoutNode.GetTotal takes it (no function set: the
        // data field's).
        private static ConsolidationFunction SubtotalFunction(PivotLayoutNode node, PivotDataField dataField, int index)
        {
            var function = node.Field.GetSubtotalFunction(dataField, index);
            return function == ConsolidationFunction.Unspecified || function == ConsolidationFunction.None ? dataField.Function : function;
        }

        // A subtotal's label: the field's subtotal caption where the file gives one, else the item's text.
        private string SubtotalLabel(PivotLayoutNode node)
        {
            var caption = node.Field.SubtotalCaption;
            return string.IsNullOrEmpty(caption) ? GetDisplayFieldItemCore(node) : caption;
        }

        // A values-field node selects no records of its own: its parent's stand for it.
        private static PivotLayoutNode RecordsNode(PivotLayoutNode node)
        {
            while (node != null && node.Field != null && node.Field.IsSummationValuesField)
            {
                node = node.Parent;
            }
            return node;
        }

        /// <summary>
        /// The grand total of a data field over the whole layout, with this generator's shared
        /// calculated-field context.
        /// </summary>
        internal PivotValue CalculateGrandTotalValue(PivotLayout pivotLayout, PivotDataField dataField, ConsolidationFunction function)
        {
            return CalculateGrandTotalValue(ref _calculatedFieldCalculationContext, _pivotTable.PivotCache, pivotLayout, null, dataField, function);
        }

        /// <summary>
        /// The subtotal functions of the node's field (0 for the automatic subtotal, whose one
        /// function is the data field's, and for a node without a field).
        /// </summary>
        internal static int GetSubtotalFunctionCount(PivotLayout pivotLayout, PivotLayoutNode layoutNode)
        {
            var field = layoutNode?.Field;
            return field == null ? 0 : field.FunctionCount;
        }

        /// <summary>
        /// The value of a data field where a row node and a column node cross: the function over
        /// the records both nodes hold (a missing node stands for its whole axis, as the label
        /// filters leave it), narrowed to intersectedIndexes when those are given (a calculated
        /// field's records). The last argument is passed true from the sorts, value filters and
        /// calculated fields; every call totals the records the same way.
        /// </summary>
        internal static PivotValue CalculateValue(PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode rowNode,
            PivotLayoutNode columnNode, PivotDataField dataField, ConsolidationFunction function,
            DynamicArray<int> intersectedIndexes = default(DynamicArray<int>), bool isIntersected = false)
        {
            var records = ArrayHelper.Intersect(GetRecords(pivotLayout, rowNode, true), GetRecords(pivotLayout, columnNode, false));
            if (!intersectedIndexes.IsInvalid())
            {
                records = ArrayHelper.Intersect(records, intersectedIndexes);
            }
            return PivotTableHelper.CalculateTotal(pivotCache, dataField.DataFieldIndex, function, records._innerArray, records._size);
        }

        /// <summary>
        /// The total of a data field for one node across the whole other axis (node null: the
        /// grand total of the table). Calculated fields are evaluated inside the given context,
        /// made on the first call and handed back for the next ones.
        /// </summary>
        internal static PivotValue CalculateGrandTotalValue(ref CalculatedFieldCalculationContext context, PivotCacheDefinition pivotCache,
            PivotLayout pivotLayout, PivotLayoutNode layoutNode, PivotDataField dataField, ConsolidationFunction function)
        {
            bool isRow = layoutNode == null || layoutNode.Field == null || layoutNode.Field.Orientation == PivotFieldOrientation.Row;
            var records = ArrayHelper.Intersect(GetRecords(pivotLayout, layoutNode, isRow), GetRecords(pivotLayout, null, !isRow));
            if (context == null)
            {
                context = new CalculatedFieldCalculationContext(pivotLayout, layoutNode, dataField);
            }
            else
            {
                context.Enter(pivotLayout, layoutNode, dataField);
            }
            try
            {
                return PivotTableHelper.CalculateTotalInternal(pivotCache, dataField.DataFieldIndex, function, records._innerArray, records._size, context).Item1;
            }
            finally
            {
                context.Exit();
            }
        }

        /// <summary>
        /// What a page field's item cell shows (and its PivotItem caption): the caption of the item the page field
        /// names; else, for a field that allows several items, the one visible item's caption when only one is
        /// visible, "(Multiple Items)" when more are and some are hidden; else "(All)". As 058's PivotLayoutBuilder
        /// fills a page field's cell.
        /// </summary>
        internal static PivotValue GetFilterSelectedValue(PivotPageField pageField, PivotField field)
        {
            if (pageField._itemIndex >= 0)
            {
                return field.GetCaption(pageField._itemIndex);
            }
            if (field.MultipleItemSelectionAllowed)
            {
                var pivotCache = field.PivotTable.PivotCache;
                int count = field.GetDataFieldItemCount(), visibleCount = 0, visibleIndex = -1;
                for (int i = 0; i < count; i++)
                {
                    if (field.IsVisible(pivotCache, i))
                    {
                        visibleCount++;
                        visibleIndex = i;
                    }
                }
                if (visibleCount == 1)
                {
                    return field.GetCaption(visibleIndex);
                }
                if (visibleCount > 1 && visibleCount < count)
                {
                    return new PivotValue("(Multiple Items)");
                }
            }
            return new PivotValue("(All)");
        }

        // The records of a layout node; with no node, those the label filters of the axis leave.
        private static DynamicArray<int> GetRecords(PivotLayout pivotLayout, PivotLayoutNode node, bool isRow)
        {
            if (node != null)
            {
                var bitmap = node.GetIndexBitmap();
                return bitmap.IsInvalid() ? node.GetCalculatedIndexBitmap() : bitmap;
            }
            return pivotLayout.PivotTable.GetLabelsFilterIndexBitmap(isRow).Item1;
        }
    }
}
