/*
 * Reports what one worksheet cell is within a pivot table's rendered layout. The constructor keeps
 * only the worksheet and one row/column pair, so every property works its answer out again on each
 * read from those coordinates and the pivot table's current Layout. RowItems and ColumnItems
 * gather field/item pairs from the layout nodes that cover the cell's row or column. DataField
 * maps the cell to a data field index. PivotCellType sorts the cell by testing it against layout
 * regions in a fixed order, and the first test that matches decides the result.
 */
using System;
using System.Linq;

using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.API.PivotTables
{
    internal class PivotCellImpl : IPivotCell
    {
        /// <summary>
        /// Only the top-left position of the range given to the constructor is kept, so a
        /// multi-cell range is reduced to one cell.
        /// </summary>
        Worksheet _worksheet;
        int _row;
        int _column;
        SpreadsheetPivotTable _pivotTable;

        /// <summary>
        /// The pivot table is stored by reference and its Layout is read on every property access,
        /// so later layout changes show up in results while the cell position stays fixed.
        /// </summary>
        public PivotCellImpl(Range range, SpreadsheetPivotTable pivotTable)
        {
            _worksheet = range.Worksheet;
            _pivotTable = pivotTable;
            Reference refe = range.GetAccessibleRangeRef();
            _row = refe.Row;
            _column = refe.Column;
        }

        public IRange Range
        {
            get
            {
                // A new single-cell Range is built on each read; nothing is cached.
                return new Range(_worksheet, _row, _column, true);
            }
        }

        public IPivotItem PivotItem
        {
            get
            {
                // Resolved by the static Range helper from worksheet coordinates alone;
                // _pivotTable is not passed in.
                return GrapeCity.Spreadsheet.API.Range.GetPivotTableItem(_worksheet, _row, _column);
            }
        }

        public IPivotField PivotField
        {
            get
            {
                return GrapeCity.Spreadsheet.API.Range.GetPivotField(_worksheet, _row, _column);
            }
        }

        /// <summary>
        /// Returns null when there is no layout, when the cell is outside the grand total row, the
        /// data range and the grand total column, or when no row nodes are found. A grand-total-row
        /// cell to the left of the data columns also falls through to null.
        /// </summary>
        public IPivotItems RowItems
        {
            get
            {
                int rowIndex = _row;
                int columnIndex = _column;
                PivotLayout layout = _pivotTable.Layout;
                if (layout != null)
                {
                    // This test runs first, so a cell in the grand total row never reaches the
                    // node lookup even if it also lies in DataRange.
                    if (layout.GrandTotalRowRange.Contains(rowIndex, columnIndex))
                    {
                        if (columnIndex >= layout.DataRange.Column)
                        {
                            // A grand total value cell has no row items, so it gets an empty set
                            // rather than null.
                            return new PivotItemsImpl((Spreadsheet.PivotTables.PivotField)null, null);
                        }
                    }
                    else if (layout.DataRange.Contains(rowIndex, columnIndex) ||
                        layout.GrandTotalColumnRange.Contains(rowIndex, columnIndex))
                    {
                        PivotLayoutNode[] layoutNodes;
                        // The returned level is how many nodes to use; the loop copies each node's
                        // field and item index into parallel arrays, so element i of both arrays
                        // describes the same node. For example, level 2 gives two arrays of length
                        // 2.
                        int level = layout.GetRowLayoutNode(rowIndex, out layoutNodes);
                        if (layoutNodes != null)
                        {
                            PivotField[] pivotFields = new PivotField[level];
                            int[] itemIndexes = new int[level];
                            for (int i = 0; i < level; i++)
                            {
                                PivotLayoutNode layoutNode = layoutNodes[i];
                                pivotFields[i] = layoutNode.Field;
                                itemIndexes[i] = layoutNode.ItemIndex;
                            }
                            return new PivotItemsImpl(pivotFields, itemIndexes);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Mirrors RowItems with rows and columns swapped: the grand total column at or below the
        /// first data row gives an empty set, and data or grand-total-row cells take their nodes
        /// from the cell's column.
        /// </summary>
        public IPivotItems ColumnItems
        {
            get
            {
                int rowIndex = _row;
                int columnIndex = _column;
                PivotLayout layout = _pivotTable.Layout;
                if (layout != null)
                {
                    if (layout.GrandTotalColumnRange.Contains(rowIndex, columnIndex))
                    {
                        if (rowIndex >= layout.DataRange.Row)
                        {
                            return new PivotItemsImpl((Spreadsheet.PivotTables.PivotField)null, null);
                        }
                    }
                    else if (layout.DataRange.Contains(rowIndex, columnIndex) ||
                        layout.GrandTotalRowRange.Contains(rowIndex, columnIndex))
                    {
                        PivotLayoutNode[] layoutNodes;
                        int level = layout.GetColumnLayoutNode(columnIndex, out layoutNodes);
                        if (layoutNodes != null)
                        {
                            PivotField[] pivotFields = new PivotField[level];
                            int[] itemIndexes = new int[level];
                            for (int i = 0; i < level; i++)
                            {
                                PivotLayoutNode layoutNode = layoutNodes[i];
                                pivotFields[i] = layoutNode.Field;
                                itemIndexes[i] = layoutNode.ItemIndex;
                            }
                            return new PivotItemsImpl(pivotFields, itemIndexes);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// FindPivotDataField returns a negative index when the cell maps to no data field, and
        /// then null is returned.
        /// </summary>
        public IPivotField DataField
        {
            get
            {
                PivotTable pivotTable = _pivotTable;
                PivotLayout layout = pivotTable?.Layout;
                if (layout != null)
                {
                    int dataField = layout.FindPivotDataField(_row, _column);
                    if (dataField >= 0)
                    {
                        return new PivotDataFieldImpl(pivotTable.GetDataField(dataField), pivotTable);
                    }
                }
                return null;
            }
        }

        public PivotCellType PivotCellType
        {
            get
            {
                PivotTable pivotTable = _pivotTable;
                PivotLayout pl = pivotTable.Layout;
                if (pl != null)
                {
                    int rw = _row, cl = _column;
                    // Filter-area cells are classified only when FindPivotPageField finds a page
                    // field; any other filter-area cell skips the else block and ends as
                    // BlankCell.
                    if (pl.FilterRange.Contains(rw, cl))
                    {
                        bool isPageFieldItem;
                        if (pl.FindPivotPageField(rw, cl, out isPageFieldItem) != null)
                        {
                            return isPageFieldItem ? PivotCellType.PageFieldItem : PivotCellType.PivotField;
                        }
                    }
                    else
                    {
                        if (pl.ShowDataFieldAtCorner && pl.Range.TopLeft.Equals(rw, cl))
                        {
                            return PivotCellType.DataField;
                        }
                        else if (pl.ValuesRowCell.Equals(rw, cl))
                        {
                            return PivotCellType.DataPivotField;
                        }

                        // Rows crossing the leaf row-field subtotal range are settled here. With
                        // the range spanning columns 2–3: in an all-tabular layout column 1 is
                        // BlankCell, columns 2–3 are CustomSubtotal, and column 5 is Value.
                        GrapeCity.CalcEngine.RangeReference leafSubtotalRange = pl.LeafRowFieldSubtotalRange;
                        if (!leafSubtotalRange.IsEmpty() && leafSubtotalRange.IsRowIntersected(rw, rw))
                        {
                            if (cl <= leafSubtotalRange.Column2)
                            {
                                if (pl.IsAllTabularLayoutRowField && cl < leafSubtotalRange.Column)
                                {
                                    return PivotCellType.BlankCell;
                                }
                                return PivotCellType.CustomSubtotal;
                            }
                            return PivotCellType.Value;
                        }

                        // In compact layout, a field header cell exists only when the values field
                        // shares the row (or column) axis with exactly one other field. Label
                        // cells that DeterminePivotTableLabelCells reports empty are blank.
                        if (pl.IsCompactLayout)
                        {
                            if (pl.IsSummationValuesPivotFieldInRow && pivotTable.RowFieldCount == 1 &&
                                pl.RowFieldsRange.Contains(rw, cl))
                            {
                                return PivotCellType.PivotField;
                            }
                            if (pl.IsSummationValuesPivotFieldInColumn && pivotTable.ColumnFieldCount == 1 &&
                                pl.ColumnFieldsRange.Contains(rw, cl))
                            {
                                return PivotCellType.PivotField;
                            }
                            bool rowLabelEmpty, columnLabelEmpty;
                            ((Spreadsheet.SpreadsheetPivotTable)pivotTable).DeterminePivotTableLabelCells(rw, cl, pl, out rowLabelEmpty, out columnLabelEmpty);
                            if (rowLabelEmpty || columnLabelEmpty)
                            {
                                return PivotCellType.BlankCell;
                            }
                        }
                        else
                        {
                            if (pl.RowFieldsRange.Contains(rw, cl))
                            {
                                // The column offset inside RowFieldsRange selects the field; with
                                // the range starting at column 3, cell column 5 reads
                                // GetRowField(2).
                                int index = cl - pl.RowFieldsRange.Column;
                                if (!pivotTable.GetRowField(index).IsSummationValuesField)
                                {
                                    return PivotCellType.PivotField;
                                }
                                return PivotCellType.DataPivotField;
                            }
                            else if (pl.ColumnFieldsRange.Contains(rw, cl))
                            {
                                int index = cl - pl.ColumnFieldsRange.Column;
                                if (!pivotTable.GetColumnField(index).IsSummationValuesField)
                                {
                                    return PivotCellType.PivotField;
                                }
                                return PivotCellType.DataPivotField;
                            }
                        }

                        Reference dataRange = pl.DataRange;
                        Reference grandTotalRange = pl.GrandTotalRowRange;
                        int columnFieldCount = pivotTable.ColumnFieldCount;
                        int rowFieldCount = pivotTable.RowFieldCount;
                        SummationValuesPivotField sumField = pivotTable.SummationValuesPivotField;
                        // In the grand total row, cells in the data columns are values and the
                        // cells to their left are the label. The label is DataField when values
                        // are not laid out across columns and there are no row fields, or exactly
                        // one row field with the values field at position 0; otherwise it is
                        // GrandTotal.
                        if (grandTotalRange.Contains(rw, cl))
                        {
                            if (cl < dataRange.Column)
                            {
                                if (!pl.IsSummationValuesPivotFieldInColumn && rowFieldCount <= 1 &&
                                    (rowFieldCount != 1 || sumField != null && sumField.Position == 0))
                                {
                                    return PivotCellType.DataField;
                                }
                                return PivotCellType.GrandTotal;
                            }
                            return PivotCellType.Value;
                        }
                        Reference csGrandTotalRange = pl.GrandTotalColumnRange;
                        if (dataRange.Contains(rw, cl) || csGrandTotalRange.Contains(rw, cl))
                        {
                            // Rows above DataRange inside the grand total column are header
                            // labels; they use the same test as the grand total row label, with
                            // the column field count in place of the row field count.
                            if (rw < dataRange.Row)
                            {
                                if (!pl.IsSummationValuesPivotFieldInRow && columnFieldCount <= 1 &&
                                    (columnFieldCount != 1 || sumField != null && sumField.Position == 0))
                                {
                                    return PivotCellType.DataField;
                                }
                                return PivotCellType.GrandTotal;
                            }
                            else if (pl.IsSummationValuesPivotFieldInRow || rowFieldCount == 0)
                            {
                                return PivotCellType.Value;
                            }
                            else
                            {
                                // A data cell is blank when its row has no node, or when its node
                                // is a non-leaf whose field does not show top subtotals, whose
                                // subtotal range does not cover this row, and whose item is not
                                // collapsed.
                                PivotLayoutNode node = pl.GetRowLayoutNode(rw);
                                if (node == null || (!node.IsLeaf() && !(node.Field.ShowSubtotals && node.Field.SubtotalTop) &&
                                    !node.SubtotalRange.IsRowIntersected(rw, rw) &&
                                    !pivotTable.IsCollapsed(node.Field, node.ItemIndex)))
                                {
                                    return PivotCellType.BlankCell;
                                }
                            }

                            return PivotCellType.Value;
                        }
                        else if (pivotTable.DataFieldCount == 1 && columnFieldCount == 0 &&
                            rw == pl.ColumnHeaderRowRange.Row && cl == pl.Range.Column2)
                        {
                            return PivotCellType.DataField;
                        }
                        else
                        {
                            // Order matters here: a values-field header wins over a subtotal
                            // column, which wins over the collapsed-item handling.
                            PivotLayoutNode node = pl.GetColumnHeaderNode(rw, cl, false);
                            if (node != null)
                            {
                                if (node.Field.IsSummationValuesField)
                                {
                                    return PivotCellType.DataField;
                                }
                                else if (node.SubtotalRange.IsColumnIntersected(cl, cl))
                                {
                                    return PivotCellType.Subtotal;
                                }
                                else if (pivotTable.IsCollapsed(node.Field, node.ItemIndex))
                                {
                                    Reference itemRefe = node.Range;
                                    // With values across columns, a collapsed item spans
                                    // DataFieldCount columns from its node column. With the node
                                    // at column 4 and 3 data fields, columns 4–6 are PivotItem and
                                    // column 7 is BlankCell. Otherwise only the node's own column
                                    // is the item.
                                    if (pivotTable.SummationValuesPivotField?.Orientation == PivotFieldOrientation.Column)
                                    {
                                        if (cl <= itemRefe.Column + pivotTable.DataFieldCount - 1)
                                        {
                                            return PivotCellType.PivotItem;
                                        }
                                        else
                                        {
                                            return PivotCellType.BlankCell;
                                        }
                                    }
                                    else if (cl > itemRefe.Column)
                                    {
                                        return PivotCellType.BlankCell;
                                    }
                                }
                                return PivotCellType.PivotItem;
                            }
                            else
                            {
                                // For row-label cells left of the data area, the loop climbs from
                                // the row's node to parents while the cell lies left of the node's
                                // column and the parent still covers this row, so the cell is
                                // matched to the outer field whose label column it sits in.
                                node = pl.GetRowLayoutNode(rw);
                                if (node != null && cl < dataRange.Column)
                                {
                                    PivotLayoutNode parentNode;
                                    while (cl < node.Range.Column)
                                    {
                                        parentNode = node.Parent;
                                        if (parentNode.Range.IsRowIntersected(rw))
                                        {
                                            node = parentNode;
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }

                                    PivotField @field = node.Field;
                                    if (@field != null)
                                    {
                                        if (@field.IsSummationValuesField)
                                        {
                                            return PivotCellType.DataField;
                                        }
                                        else if (node.SubtotalRange.Contains(rw, cl))
                                        {
                                            // Only the Automatic subtotal function counts as a
                                            // plain Subtotal; any other setting is reported as
                                            // CustomSubtotal.
                                            return @field.Subtotals != ConsolidationFunction.Automatic ? PivotCellType.CustomSubtotal : PivotCellType.Subtotal;
                                        }
                                        else if (node.Range.Row != rw && pl.IsSummationValuesPivotFieldInRow &&
                                            pl.FindRowSummationLayoutNode(node, rw, out parentNode))
                                        {
                                            if (parentNode.Range.Row == rw)
                                            {
                                                return PivotCellType.DataField;
                                            }
                                        }

                                        return PivotCellType.PivotItem;
                                    }
                                }
                            }
                        }
                    }                    
                }

                // Reached when there is no layout, or when no region test above matched the cell.
                return PivotCellType.BlankCell;
            }
        }

        public GrapeCity.Spreadsheet.PivotTables.PivotTable PivotTable
        {
            get
            {
                return _pivotTable;
            }
        }
    }
}
