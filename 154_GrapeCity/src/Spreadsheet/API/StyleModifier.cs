/*
 * Applies a style change, which subclasses supply through Intern and Modify, to cells, whole rows
 * or columns, named styles and table or differential formats, and keeps every style-id layer and
 * its reference counts in step. Worksheet styles live in three layers, read with precedence cell,
 * then row, then column: a sparse per-column IntervalArray of cell ids, plus row and column
 * IntervalArrays. Each worksheet path asks Intern for the new id of each existing id it meets,
 * rewrites the intervals, adds references to the new id and removes them from the old one. Intern
 * answers Unchanged to leave a style alone and NoValue for a cleared style, which worksheet layers
 * store as id 0. A range edit ends by updating the tables that intersect it and bumping the
 * workbook style version.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.API
{
    /// <summary>
    /// Base for style edits: derived classes decide the new style data in Intern (cell and dxf
    /// data) and Modify (named styles), and this class walks the storage layers and moves the
    /// reference counts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class StyleModifier
    {
        /// <summary>
        /// Sentinel result meaning "leave this style as it is". Its value is int.MinValue + 1, so
        /// it differs from NoValue; every Apply path checks for it before touching storage.
        /// </summary>
        private protected const int Unchanged = -2147483647;

        /// <summary>
        /// Marks an absent or cleared id. A dxf id holding it is treated as StyleData.Empty, and
        /// the worksheet paths turn an Intern result of NoValue into id 0.
        /// </summary>
        private protected const int NoValue = int.MinValue;

        /// <summary>
        /// Selects the workbook's extended differential formats instead of the regular ones in
        /// Apply(int dxfId).
        /// </summary>
        internal bool _isExtendDxfStorage;

        /// <summary>
        /// Shared workbook-level storage that holds the style datas, fonts, borders, fills, number
        /// formats, named styles and both dxf stores.
        /// </summary>
        internal WorkbookStyleStorage _workbookStyleStorage;

        protected StyleModifier()
        {
        }

        /// <summary>
        /// Worksheet-bound constructor: the worksheet, workbook and style-data storages are all
        /// taken from one chain. This is the one that sets _worksheetStyleStorage, which every
        /// worksheet range overload reads.
        /// </summary>
        internal StyleModifier(WorksheetStyleStorage worksheetStyleStorage)
        {
            _styleDataStorage = (_workbookStyleStorage = (_worksheetStyleStorage = worksheetStyleStorage)._workbookStyleStorage)._styleDatas;
            _rowStyles = worksheetStyleStorage._rowStyles;
        }

        /// <summary>
        /// Workbook-level constructor: _worksheetStyleStorage stays null, so only the named-style
        /// and dxf overloads of Apply can be used with it.
        /// </summary>
        internal StyleModifier(WorkbookStyleStorage workbookStyleStorage, bool isExtendDxfStorage)
        {
            _workbookStyleStorage = workbookStyleStorage;
            _styleDataStorage = workbookStyleStorage._styleDatas;
            _isExtendDxfStorage = isExtendDxfStorage;
        }

        /// <summary>
        /// Holds the cell, row and column style layers and the worksheet whose row and column
        /// counts bound the range paths.
        /// </summary>
        internal WorksheetStyleStorage _worksheetStyleStorage;

        /// <summary>
        /// Cell style data store. Apply(int dxfId) sets it to null while a dxf is interned and then
        /// restores the workbook's store.
        /// </summary>
        internal StyleDataStorage _styleDataStorage;

        /// <summary>
        /// Non-null only inside Apply(int dxfId), which is what makes IsDxf true.
        /// </summary>
        internal DifferentialFormatStorage _dxfStyleDataStorage;

        /// <summary>
        /// Row style intervals, copied only by the worksheet constructor.
        /// </summary>
        internal IntervalArray<int> _rowStyles;

        /// <summary>
        /// Lets an Intern override tell whether it is working on dxf data or on cell style data.
        /// </summary>
        protected bool IsDxf
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _dxfStyleDataStorage != null;
        }

        /// <summary>
        /// Returns the id that cellStyleData should become, or Unchanged, or NoValue, and may
        /// rewrite cellStyleData. Worksheet paths pass updateApplyment true and the dxf path passes
        /// false.
        /// </summary>
        internal abstract int Intern(ref StyleData cellStyleData, bool updateApplyment);

        /// <summary>
        /// Hook called by the cell-rectangle ApplyRows when Intern gives back the same id it was
        /// handed; it does nothing here.
        /// </summary>
        private protected virtual void CleanTemporaryIntern(int styleDataId, ref StyleData styleData)
        {
        }

        /// <summary>
        /// Edits a named style in place; Apply(int, bool) stores the result and reports the change
        /// category.
        /// </summary>
        internal abstract void Modify(ref NamedStyleData namedStyleData);

        /// <summary>
        /// Drops the font that styleData points to once its reference count has reached 0. A
        /// negative id means the style has no font.
        /// </summary>
        private protected void ReleaseUnusedFont(ref StyleData styleData)
        {
            int num = styleData._fontID;
            if (num >= 0)
            {
                FontStorage fonts = _workbookStyleStorage._fonts;
                if (fonts._refCounts[num] == 0)
                {
                    fonts.RemoveUnused(num);
                }
            }
        }

        /// <summary>
        /// Same rule as for fonts: a border id of 0 or more whose reference count is 0 is removed
        /// from the border storage.
        /// </summary>
        private protected void ReleaseUnusedBorder(ref StyleData styleData)
        {
            int num = styleData._borderID;
            if (num >= 0)
            {
                GenericStorage<Border> borders = _workbookStyleStorage._borders;
                if (borders._refCounts[num] == 0)
                {
                    borders.RemoveUnused(num);
                }
            }
        }

        /// <summary>
        /// Removes an unreferenced fill. The fill's gradient effect id is read from its lookup
        /// entry before the fill itself is removed, and that effect is removed too if nothing else
        /// references it.
        /// </summary>
        private protected void ReleaseUnusedFill(ref StyleData styleData)
        {
            int num = styleData._fillID;
            if (num >= 0)
            {
                FillStorage fills = _workbookStyleStorage._fills;
                if (fills._refCounts[num] == 0)
                {
                    int gradientEffectId = fills._valueLookup[num]._gradientEffectId;
                    if (gradientEffectId >= 0 && _workbookStyleStorage._gradientFillEffects._refCounts[gradientEffectId] == 0)
                    {
                        _workbookStyleStorage._gradientFillEffects.RemoveUnused(gradientEffectId);
                    }
                    fills.RemoveUnused(num);
                }
            }
        }

        /// <summary>
        /// Only number format ids of 164 or more are released; they map to slot id − 164 of the
        /// inner storage, so id 170 uses slot 6.
        /// </summary>
        private protected void ReleaseUnusedNumberFormat(ref StyleData styleData)
        {
            if (styleData._numberFormatID >= 164)
            {
                int num = styleData._numberFormatID - 164;
                GenericStorage<NumberFormat> innerStorage = _workbookStyleStorage._numberFormats._innerStorage;
                if (innerStorage._refCounts[num] == 0)
                {
                    innerStorage.RemoveUnused(num);
                }
            }
        }

        /// <summary>
        /// Loads the stored data for an id and interns it. The loaded data stays with the caller
        /// through the out parameter, so ApplyRows can hand it to CleanTemporaryIntern.
        /// </summary>
        internal virtual int InternOut(int cellStyleDataId, bool updateApplyment, out StyleData cellStyleData)
        {
            cellStyleData = _styleDataStorage.Get(cellStyleDataId);
            return Intern(ref cellStyleData, updateApplyment);
        }

        /// <summary>
        /// Same as InternOut, but writes into a caller-held StyleData, such as the reused
        /// DefaultStyle in SetUnchanged.
        /// </summary>
        internal virtual int Intern(int cellStyleDataId, bool updateApplyment, ref StyleData cellStyleData)
        {
            cellStyleData = _styleDataStorage.Get(cellStyleDataId);
            return Intern(ref cellStyleData, updateApplyment);
        }

        /// <summary>
        /// Writes the new dxf id back only when Intern made a change, so a Unchanged result leaves
        /// the owner's id as it was.
        /// </summary>
        internal void Apply(IDxf differentialFormat)
        {
            int num = Apply(differentialFormat.DxfId);
            if (num != Unchanged)
            {
                differentialFormat.DxfId = num;
            }
        }

        /// <summary>
        /// Interns a dxf by switching storage for the length of one Intern call:
        /// _dxfStyleDataStorage is set (IsDxf becomes true) and _styleDataStorage is cleared, then
        /// both are restored before returning.
        /// </summary>
        private int Apply(int dxfId)
        {
            DifferentialFormatStorage differentialFormatStorage = _isExtendDxfStorage ? _workbookStyleStorage._extendDxfs : _workbookStyleStorage._differentialFormats;
            _dxfStyleDataStorage = differentialFormatStorage;
            _styleDataStorage = null;
            // A missing dxf (NoValue) starts from StyleData.Empty, so for example applying a fill
            // to a table column with no dxf builds a new dxf from empty data.
            StyleData styleData = dxfId == NoValue ? StyleData.Empty : differentialFormatStorage.Get(dxfId);
            int num = Intern(ref styleData, updateApplyment: false);
            // Only the new id gains a reference here; the sentinels carry no storage entry.
            if (num != NoValue && num != Unchanged)
            {
                differentialFormatStorage.IncreaseRefCount(num);
            }
            _styleDataStorage = _workbookStyleStorage._styleDatas;
            _dxfStyleDataStorage = null;
            return num;
        }

        /// <summary>
        /// Loads a named style, lets the subclass edit it, and stores it back; the storage's Update
        /// result says what kind of change was made.
        /// </summary>
        internal ActionCategory Apply(int namedStyleDataId, bool fontChanged = false)
        {
            NamedStyleDataStorage storage = _workbookStyleStorage._namedStyleDatas;
            NamedStyleData namedStyleData = storage.Get(namedStyleDataId);
            Modify(ref namedStyleData);
            // A built-in named style that has been edited is flagged as customized.
            if (namedStyleData._builtInID != NoValue)
            {
                namedStyleData._state |= NamedStyleDataState.BuiltInCustomized;
            }
            return storage.Update(namedStyleDataId, ref namedStyleData, fontChanged);
        }

        /// <summary>
        /// Entry point for a worksheet rectangle. Negative bounds mean whole rows or columns, and
        /// the shape of the rectangle picks the cheapest path; tables are then updated and the
        /// style version bumped.
        /// </summary>
        internal void Apply(int row, int column, int row2, int column2)
        {
            Worksheet worksheet = _worksheetStyleStorage._worksheet;
            // These hold the last row and column index, not the counts.
            int rowCount = worksheet.RowCount - 1;
            int columnCount = worksheet.ColumnCount - 1;
            bool styleRangeStrict = worksheet.Workbook.Features.StyleRangeStrict;
            // A negative row means the rectangle covers every row, from 0 to the last.
            if (row < 0)
            {
                row = 0;
                row2 = rowCount;
            }
            if (column < 0)
            {
                column = 0;
                column2 = columnCount;
            }
            // Several rows, or a sheet with a single row. Example: on a one-row sheet, cells 0,2
            // to 0,4 give row 0 == row2 == rowCount == 0, so in non-strict mode they are applied
            // as column styles for columns 2–4.
            if (row != row2 || rowCount == 0)
            {
                // In strict mode no row or column style is created, so everything goes through
                // cell-level ranges.
                if (styleRangeStrict)
                {
                    ApplyRange(row, column, row2, column2);
                }
                else if (row == 0 && row2 == rowCount)
                {
                    // All rows are covered, so the change becomes column styles for
                    // column..column2.
                    ApplyRowsOrColumns(column, column2, isRows: false);
                }
                else if (column == 0 && column2 == columnCount)
                {
                    // All columns are covered, so the change becomes row styles.
                    ApplyRowsOrColumns(row, row2, isRows: true);
                }
                else
                {
                    ApplyRange(row, column, row2, column2);
                }
            }
            else if (column != column2 || columnCount == 0)
            {
                // A single row spanning several columns, or a sheet with a single column.
                if (styleRangeStrict)
                {
                    for (int i = column; i <= column2; i++)
                    {
                        Apply(row, i);
                    }
                }
                else if (column == 0 && column2 == columnCount)
                {
                    // A full single row becomes a row style.
                    ApplyRowsOrColumns(row, row, isRows: true);
                }
                else
                {
                    // A partial single row is styled cell by cell.
                    for (int i = column; i <= column2; i++)
                    {
                        Apply(row, i);
                    }
                }
            }
            else
            {
                // A single cell.
                Apply(row, column);
            }
            // Tables are updated before the version bump, so the single version change covers the
            // table dxfs as well.
            ApplyRelatedTables(row, column, row2, column2);
            _workbookStyleStorage.IncreaseVersion();
        }

        /// <summary>
        /// Runs only when the worksheet has tables. The range is first passed through the
        /// BeforeApplyIntersectedTables hook, which may widen or shrink it, and OnStyleApplied runs
        /// afterwards.
        /// </summary>
        internal void ApplyRelatedTables(int row, int column, int row2, int column2)
        {
            Worksheet worksheet = _worksheetStyleStorage._worksheet;
            Tables listTables = worksheet._listTables;
            if (listTables == null || listTables.Count == 0)
            {
                return;
            }
            BeforeApplyIntersectedTables(worksheet, ref row, ref column, ref row2, ref column2);
            ApplyIntersectedTables(worksheet, row, column, row2, column2);
            OnStyleApplied();
        }

        /// <summary>
        /// Hook that lets a subclass adjust the bounds used for the table query; it does nothing
        /// here.
        /// </summary>
        private protected virtual void BeforeApplyIntersectedTables(Worksheet worksheet, ref int lowRow, ref int lowColumn, ref int highRow, ref int highColumn)
        {
        }

        /// <summary>
        /// Hook run after table formats have been updated; it does nothing here.
        /// </summary>
        private protected virtual void OnStyleApplied()
        {
        }

        /// <summary>
        /// For each table hit by the query, works out which table parts the range touches and
        /// applies the change to the matching table-level and column-level dxfs.
        /// </summary>
        private void ApplyIntersectedTables(Worksheet worksheet, int lowRow, int lowColumn, int highRow, int highColumn)
        {
            Tables listTables = worksheet._listTables;
            foreach (Table item in listTables.Query(lowRow, lowColumn, highRow, highColumn, true))
            {
                int dataRow = item.DataRow;
                int dataRow2 = item.DataRow2;
                Reference rangeRef = item._rangeRef;
                int column = rangeRef.Column;
                int column2 = rangeRef.Column2;
                // Clamps the range columns to the table's own columns; num..num2 is the overlap.
                int num = Math.Max(column, lowColumn);
                int num2 = Math.Min(column2, highColumn);
                // The header counts as touched when headers are shown and the range starts above
                // the first data row.
                bool flag = item.ShowHeaders && lowRow < dataRow;
                // The data area counts only when the range covers every data row, from DataRow to
                // DataRow2.
                bool flag2 = lowRow <= dataRow && highRow >= dataRow2;
                // The totals row counts when totals are shown and the range extends below the last
                // data row.
                bool flag3 = item.ShowTotals && highRow > dataRow2;
                // The table-level dxfs change only when the range spans every column of the table.
                if (num <= column && num2 >= column2)
                {
                    if (flag)
                    {
                        ApplyTableHeaderRow(item);
                    }
                    if (flag3)
                    {
                        ApplyTableTotalsRow(item);
                    }
                    if (flag2)
                    {
                        ApplyTableDataRow(item);
                    }
                }
                // Column-level dxfs change for each table column in the overlap; i − column turns
                // a sheet column into a table column index.
                for (int i = num; i <= num2; i++)
                {
                    int tableColumnIndex = i - column;
                    if (flag)
                    {
                        ApplyTableHeaderRow(tableColumnIndex, ref item._tableColumns[tableColumnIndex]);
                    }
                    if (flag2)
                    {
                        ApplyTableDataRow(tableColumnIndex, ref item._tableColumns[tableColumnIndex]);
                    }
                    if (flag3)
                    {
                        ApplyTableTotalsRow(tableColumnIndex, ref item._tableColumns[tableColumnIndex]);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the change to one table column's data-row dxf, leaving the id alone on
        /// Unchanged.
        /// </summary>
        internal virtual void ApplyTableDataRow(int tableColumnIndex, ref TableColumn tableColumn)
        {
            int num = Apply(tableColumn.DataRowDxfId);
            if (num != Unchanged)
            {
                tableColumn.DataRowDxfId = num;
            }
        }

        /// <summary>
        /// Applies the change to one table column's totals dxf. When that dxf is cleared, the
        /// table-level totals dxf is first copied onto the other columns that have none, so
        /// clearing one column does not change the look of the rest.
        /// </summary>
        internal virtual void ApplyTableTotalsRow(int tableColumnIndex, ref TableColumn tableColumn)
        {
            int num = Apply(tableColumn.TotalsRowDxfId);
            if (num == Unchanged)
            {
                return;
            }
            Table table = tableColumn._table;
            DifferentialFormatStorage differentialFormats = table.Worksheet._workbook._styles._workbookStyleStorage._differentialFormats;
            // Example: a table with 3 columns and table totals dxf 7, where column 1 is cleared:
            // columns 0 and 2 (no own dxf) get 7, dxf 7 gains 2 references, and column 1 gets
            // NoValue.
            if (num == NoValue)
            {
                int totalsRowDxfId = table.TotalsRowDxfId;
                if (totalsRowDxfId != NoValue)
                {
                    long num2 = 0L;
                    TableColumn[] tableColumns = table._tableColumns;
                    int j = 0;
                    for (int columnCount = table.ColumnCount; j < columnCount; j++)
                    {
                        if (j == tableColumnIndex)
                        {
                            table.SetTotalsRowStyle(j, "");
                        }
                        else if (tableColumns[j].TotalsRowDxfId == NoValue)
                        {
                            num2++;
                            tableColumns[j].TotalsRowDxfId = totalsRowDxfId;
                        }
                    }
                    // The references added in one call match the number of columns that were given
                    // the table-level id.
                    if (num2 > 0)
                    {
                        differentialFormats.IncreaseRefCount(totalsRowDxfId, num2);
                    }
                    else if (num2 < 0)
                    {
                        differentialFormats.Remove(totalsRowDxfId, -num2);
                    }
                }
            }
            // The column's totals-row style is reset before the new dxf id is stored.
            table.SetTotalsRowStyle(tableColumnIndex, "");
            tableColumn.TotalsRowDxfId = num;
        }

        /// <summary>
        /// Column-level header dxfs are left unchanged by this base class.
        /// </summary>
        internal virtual void ApplyTableHeaderRow(int tableColumnIndex, ref TableColumn tableColumn)
        {
        }

        /// <summary>
        /// Applies the change to the table-wide header dxf, leaving the id alone on Unchanged.
        /// </summary>
        internal virtual void ApplyTableHeaderRow(Table table)
        {
            int num = Apply(table.HeaderRowDxfId);
            if (num != Unchanged)
            {
                table.HeaderRowDxfId = num;
            }
        }

        /// <summary>
        /// Applies the change to the table-wide totals dxf.
        /// </summary>
        internal virtual void ApplyTableTotalsRow(Table table)
        {
            int num = Apply(table.TotalsRowDxfId);
            if (num != Unchanged)
            {
                table.TotalsRowDxfId = num;
            }
        }

        /// <summary>
        /// Applies the change to the table-wide data dxf.
        /// </summary>
        internal virtual void ApplyTableDataRow(Table table)
        {
            int num = Apply(table.DataRowDxfId);
            if (num != Unchanged)
            {
                table.DataRowDxfId = num;
            }
        }

        /// <summary>
        /// Restyles one cell. The effective id is found by precedence (own cell entry, then row
        /// style, then column style) and interned, and the cell entry is then set, kept or cleared
        /// so that the layers still resolve to the new id with the fewest entries.
        /// </summary>
        private void Apply(int row, int column)
        {
            StyleDataStorage styleDataStorage = _styleDataStorage;
            WorksheetStyleStorage worksheetStyleStorage = _worksheetStyleStorage;
            SparseArray<IntervalArray<int>> cellStyles = worksheetStyleStorage._cellStyles;
            IntervalArray<int> columnStyles = worksheetStyleStorage._columnStyles;
            IntervalArray<int> rowStyles = worksheetStyleStorage._rowStyles;
            int value;
            bool flag2;
            bool flag;
            IntervalArray<int> intervalArray = cellStyles[column];
            // flag records that the cell has its own entry; flag2 records that it inherits from a
            // row or column style instead.
            if (intervalArray == null || !intervalArray.TryGet(row, out value))
            {
                flag = false;
                flag2 = rowStyles.TryGet(row, out value) || columnStyles.TryGet(column, out value);
            }
            else
            {
                flag = true;
                flag2 = false;
            }
            // With neither an own entry nor an inherited one, this uses the value the failed
            // lookups leave.
            StyleData styleData = styleDataStorage.Get(value);
            int num = Intern(ref styleData, updateApplyment: true);
            if (num == Unchanged)
            {
                return;
            }
            // A cleared style is stored as id 0.
            if (num == NoValue)
            {
                num = 0;
            }
            if (num != Unchanged && num != value)
            {
                if (flag)
                {
                    // Clearing to 0 still needs an explicit 0 entry while a row or column style
                    // exists, or the cell would fall back to that style. With nothing to inherit,
                    // the entry is removed.
                    if (num == 0)
                    {
                        if (rowStyles.TryGet(row, out _) || columnStyles.TryGet(column, out _))
                        {
                            intervalArray[row] = 0;
                            styleDataStorage.IncreaseRefCount(0, 1L);
                        }
                        else
                        {
                            intervalArray.ClearInternal(row, 1);
                        }
                        styleDataStorage.Remove(value, 1L);
                        return;
                    }
                    // The row style outranks the column style, so the own entry is redundant only
                    // when it matches the row style; with no row style, matching the column style
                    // is enough.
                    if (rowStyles.TryGet(row, out var value2))
                    {
                        if (value2 != num)
                        {
                            intervalArray[row] = num;
                            styleDataStorage.IncreaseRefCount(num, 1L);
                        }
                        else
                        {
                            intervalArray.ClearInternal(row, 1);
                        }
                    }
                    else if (columnStyles.TryGet(column, out value2) && value2 == num)
                    {
                        intervalArray.ClearInternal(row, 1);
                    }
                    else
                    {
                        intervalArray[row] = num;
                        styleDataStorage.IncreaseRefCount(num, 1L);
                    }
                    // The old own id loses the reference the cell held.
                    styleDataStorage.Remove(value, 1L);
                }
                else if (flag2 || num != 0)
                {
                    // A cell with no own entry gets one when it must override an inherited style
                    // or take a non-zero id; an unstyled cell that stays 0 needs nothing.
                    if (intervalArray == null)
                    {
                        cellStyles[column] = intervalArray = new IntervalArray<int>();
                    }
                    intervalArray[row] = num;
                    styleDataStorage.IncreaseRefCount(num, 1L);
                    // If this column's cell array has become a single interval from row 0 to the
                    // last row, every cell holds num.
                    if (intervalArray._elementCount == 1 && intervalArray._startIndexes[0] == 0)
                    {
                        int rowCount = worksheetStyleStorage._worksheet._rowCount;
                        // In non-strict mode, with no row styles that could outrank it, the column
                        // is folded into a column style: the old column style reference is
                        // released, the cell array dropped and the cell-level references to num
                        // released in bulk.
                        if (intervalArray._endIndexes[0] == rowCount - 1 && !worksheetStyleStorage._worksheet.Workbook.Features.StyleRangeStrict && rowStyles._elementCount == 0)
                        {
                            if (columnStyles.TryGet(column, out var value3))
                            {
                                styleDataStorage.Remove(value3, 1L);
                            }
                            columnStyles[column] = num;
                            cellStyles[column] = null;
                            styleDataStorage.Remove(num, (long)(rowCount - 2));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restyles a rectangle at cell level. It first splits the columns into segments by their
        /// inherited column style, then walks the rows by row style, so every sub-rectangle is
        /// interned knowing which style it inherits.
        /// </summary>
        internal void ApplyRange(int row, int column, int row2, int column2)
        {
            RangeApplyContext context = default;
            context.StartColumn = column;
            context.EndColumn = column2;
            context.Owner = this;
            context.StyleStorage = _styleDataStorage;
            WorksheetStyleStorage worksheetStyleStorage = _worksheetStyleStorage;
            context.CellStyles = worksheetStyleStorage._cellStyles;
            IntervalArray<int> columnStyles = worksheetStyleStorage._columnStyles;
            IntervalArray<int> rowStyles = worksheetStyleStorage._rowStyles;
            // Capacity is capped at 16 so a wide range does not preallocate one slot per column.
            DynamicArray<StyleSegment> dynamicArray = new DynamicArray<StyleSegment>(Math.Min(16, context.EndColumn - context.StartColumn + 1));
            int num = context.StartColumn - 1;
            int index;
            int nextColumn;
            int column3;
            int value;
            // Gaps between column-style blocks become segments with id 0. Example: columns 2–9
            // with style 5 on columns 4–6 give segments 2–3:0, 4–6:5 and 7–9:0.
            for (index = columnStyles.NextNonEmptyBlockByIndex(num, out nextColumn, out column3, out value); index >= 0 && nextColumn <= context.EndColumn; index = columnStyles.NextNonEmptyBlock(index, out nextColumn, out column3, out value))
            {
                if (nextColumn > num + 1)
                {
                    dynamicArray.Add(new StyleSegment(num + 1, nextColumn - 1, 0));
                }
                // The last block is clipped to the range end.
                num = Math.Min(column3, context.EndColumn);
                dynamicArray.Add(new StyleSegment(nextColumn, num, value));
            }
            if (num < context.EndColumn)
            {
                dynamicArray.Add(new StyleSegment(num + 1, context.EndColumn, 0));
            }
            // The context shares the segment buffer directly instead of copying it.
            context.Segments = dynamicArray._innerArray;
            context.SegmentCount = dynamicArray._size;
            int num2 = row - 1;
            int index2;
            int nextRow;
            int row3;
            int value2;
            // Same walk over rows. Example: rows 10–20 with row style 8 on rows 12–13 call
            // ApplyRowsInRange for 10–11 with 0, 12–13 with 8 and 14–20 with 0.
            for (index2 = rowStyles.NextNonEmptyBlockByIndex(num2, out nextRow, out row3, out value2); index2 >= 0 && nextRow <= row2; index2 = rowStyles.NextNonEmptyBlock(index2, out nextRow, out row3, out value2))
            {
                if (nextRow > num2 + 1)
                {
                    ApplyRowsInRange(num2 + 1, nextRow - 1, 0, ref context);
                }
                num2 = Math.Min(row3, row2);
                ApplyRowsInRange(nextRow, num2, value2, ref context);
            }
            if (num2 < row2)
            {
                ApplyRowsInRange(num2 + 1, row2, 0, ref context);
            }
        }

        /// <summary>
        /// Restyles whole rows (isRows) or whole columns. It rewrites the primary layer block by
        /// block, gives uncovered spans the interned default style through SetUnchanged, fixes the
        /// cells where the other layer's styles cross the new ones, and finally runs ApplyRange
        /// over the full extent for cells that have their own entries.
        /// </summary>
        internal void ApplyRowsOrColumns(int index, int index2, bool isRows)
        {
            RowColumnApplyContext context = default;
            context.Owner = this;
            context.StartIndex = index;
            context.EndIndex = index2;
            context.StyleStorage = _styleDataStorage;
            context.WorksheetStorage = _worksheetStyleStorage;
            context.CellStyles = context.WorksheetStorage._cellStyles;
            // The primary layer is the one being rewritten; the secondary is the crossing layer
            // whose intersections need explicit cell entries.
            if (isRows)
            {
                context.PrimaryStyles = context.WorksheetStorage._rowStyles;
                context.SecondaryStyles = context.WorksheetStorage._columnStyles;
            }
            else
            {
                context.PrimaryStyles = context.WorksheetStorage._columnStyles;
                context.SecondaryStyles = context.WorksheetStorage._rowStyles;
            }
            context.Segments = new DynamicArray<StyleSegment>(0);
            context.DefaultStyle = StyleData.Empty;
            // NoValue marks the default id as not computed yet; SetUnchanged computes it at most
            // once.
            context.DefaultStyleId = NoValue;
            int num = context.StartIndex - 1;
            bool restart = true;
            // The walk restarts after any change in the primary layer's block count, because the
            // block index from NextNonEmptyBlock would then be stale.
            while (restart)
            {
                restart = false;
                int num2 = context.PrimaryStyles.NextNonEmptyBlockByIndex(num, out int nextIndex, out int nextIndex2, out int value);
                while (num2 >= 0 && nextIndex <= context.EndIndex)
                {
                    // A gap before the next block gets the default style; if that changed the
                    // block layout, the walk resumes just before the block.
                    if (num + 1 < nextIndex && SetUnchanged(num + 1, nextIndex - 1, ref context))
                    {
                        num = nextIndex - 1;
                        restart = true;
                        break;
                    }
                    context.DefaultStyle = context.StyleStorage.Get(value);
                    // The id for this block, as a row or column style, is interned.
                    int num3 = Intern(ref context.DefaultStyle, updateApplyment: true);
                    if (num3 != Unchanged && num3 != value)
                    {
                        // Only the part of the block inside the range is rewritten.
                        if (nextIndex2 > context.EndIndex)
                        {
                            nextIndex2 = context.EndIndex;
                        }
                        int num4 = nextIndex2 - nextIndex + 1;
                        // A cleared result removes the row or column style for the block, and the
                        // references go with it.
                        if (num3 == NoValue || num3 == 0)
                        {
                            context.StyleStorage.Remove(value, (long)num4);
                            context.PrimaryStyles.ClearInternal(nextIndex, num4);
                            num = nextIndex2;
                            restart = true;
                            break;
                        }
                        // The new id gains one reference per row or column and the old id loses
                        // the same number.
                        context.StyleStorage.IncreaseRefCount(num3, (long)num4);
                        context.StyleStorage.Remove(value, (long)num4);
                        int elementCount = context.PrimaryStyles._elementCount;
                        context.PrimaryStyles.Fill(nextIndex, num4, num3);
                        // Fill may merge the block with its neighbours, changing the element
                        // count, which forces a restart past the block.
                        if (elementCount != context.PrimaryStyles._elementCount)
                        {
                            num = nextIndex2;
                            restart = true;
                            break;
                        }
                    }
                    num = nextIndex2;
                    num2 = context.PrimaryStyles.NextNonEmptyBlock(num2, out nextIndex, out nextIndex2, out value);
                }
            }
            // A trailing span with no row or column style also gets the default style.
            if (num < context.EndIndex)
            {
                SetUnchanged(num + 1, context.EndIndex, ref context);
            }
            if (isRows)
            {
                // Cells where column styles cross the newly styled rows are fixed first;
                // ApplyRange then handles cells that have their own entries across every column.
                ComputeUnchangedStyleCellsForRows(ref context);
                int columnCount = _worksheetStyleStorage._worksheet.ColumnCount;
                if (columnCount != 0)
                {
                    ApplyRange(context.StartIndex, 0, context.EndIndex, columnCount - 1);
                }
            }
            else
            {
                // The column case fixes the cells under row styles, then runs ApplyRange over
                // every row of the chosen columns.
                ComputeUnchangedStyleCellsForColumns(ref context);
                int rowCount = _worksheetStyleStorage._worksheet.RowCount;
                if (rowCount != 0)
                {
                    ApplyRange(0, context.StartIndex, rowCount - 1, context.EndIndex);
                }
            }
        }

        /// <summary>
        /// A non-zero row style outranks every column style, so the whole column span is handled
        /// with it as the inherited id. Otherwise each column segment is handled with its own
        /// column-style id, which is 0 where there is none.
        /// </summary>
        private void ApplyRowsInRange(int row, int row2, int fixedStyles, ref RangeApplyContext storage)
        {
            if (fixedStyles != 0)
            {
                ApplyRows(row, storage.StartColumn, row2, storage.EndColumn, fixedStyles, ref storage);
                return;
            }
            for (int i = 0; i != storage.SegmentCount; i++)
            {
                ApplyRows(row, storage.Segments[i].Start, row2, storage.Segments[i].End, storage.Segments[i].StyleId, ref storage);
            }
        }

        /// <summary>
        /// Walks the columns that have cell arrays. Spans without own entries are applied with the
        /// inherited id, and each own-entry block is applied with its own id; the walk restarts
        /// when a column array is dropped.
        /// </summary>
        private void ApplyRows(int row, int column, int row2, int column2, int styleDataId, ref RangeApplyContext storage)
        {
            int num = column - 1;
            bool restart = true;
            while (restart)
            {
                restart = false;
                bool flag = false;
                // The quick-access key stays valid only while no column array is added to or
                // removed from the sparse array.
                long nextKey = storage.CellStyles.NextNonEmptyQuickAccessKey(num, out IntervalArray<int> value, out int nextIndex2);
                while (nextKey != -1L && nextIndex2 <= column2)
                {
                    // Columns with no cell array before this one take the inherited id.
                    if (num + 1 < nextIndex2)
                    {
                        flag |= ApplyRows(row, num + 1, row2, nextIndex2 - 1, styleDataId, NoValue, ref storage);
                    }
                    // num2 tracks the last row already handled in this column.
                    int num2 = row - 1;
                    bool restartRows = true;
                    while (restartRows)
                    {
                        restartRows = false;
                        int index = value.NextNonEmptyBlockByIndex(num2, out int nextIndex, out int nextIndex3, out int value2);
                        while (index >= 0 && nextIndex <= row2)
                        {
                            // If a call changes this column's block count, the block index is
                            // stale and the row walk restarts.
                            int elementCount = value._elementCount;
                            if (num2 + 1 < nextIndex)
                            {
                                flag |= ApplyRows(num2 + 1, nextIndex2, nextIndex - 1, nextIndex2, styleDataId, NoValue, ref storage);
                                if (elementCount != value._elementCount)
                                {
                                    num2 = nextIndex - 1;
                                    restartRows = true;
                                    break;
                                }
                            }
                            // An own-entry block, clipped to row2, is applied with its own id
                            // passed as fixedStyles.
                            num2 = Math.Min(nextIndex3, row2);
                            flag |= ApplyRows(nextIndex, nextIndex2, num2, nextIndex2, styleDataId, value2, ref storage);
                            if (elementCount != value._elementCount)
                            {
                                restartRows = true;
                                break;
                            }
                            index = value.NextNonEmptyBlock(index, out nextIndex, out nextIndex3, out value2);
                        }
                    }
                    // Rows after the last own block in this column take the inherited id.
                    if (num2 < row2)
                    {
                        flag |= ApplyRows(num2 + 1, nextIndex2, row2, nextIndex2, styleDataId, NoValue, ref storage);
                    }
                    num = nextIndex2;
                    // A dropped column array invalidates the key, so the column walk restarts
                    // after this column.
                    if (flag)
                    {
                        restart = true;
                        break;
                    }
                    nextKey = storage.CellStyles.NextNonEmptyQuickAccessKey(nextKey, out value, out nextIndex2);
                }
            }
            // Trailing columns with no cell array take the inherited id.
            if (num < column2)
            {
                ApplyRows(row, num + 1, row2, column2, styleDataId, NoValue, ref storage);
            }
        }

        /// <summary>
        /// Interns one rectangle whose cells share a base id (their own id when fixedStyles is set,
        /// otherwise the inherited styleDataId) and writes the result into the cell arrays. Returns
        /// true if a column array became empty and was removed from the sparse array.
        /// </summary>
        private bool ApplyRows(int rowIndex, int columnIndex, int rowIndex2, int columnIndex2, int styleDataId, int fixedStyles, ref RangeApplyContext storage)
        {
            bool result = false;
            int num = ((fixedStyles != NoValue) ? fixedStyles : styleDataId);
            StyleData styleData;
            int num2 = InternOut(num, updateApplyment: true, out styleData);
            // A cleared style is stored as id 0.
            if (num2 == NoValue)
            {
                num2 = 0;
            }
            if (num2 != Unchanged)
            {
                if (num2 != num)
                {
                    IntervalArray<int> intervalArray;
                    int rowCount = rowIndex2 - rowIndex + 1;
                    // The cell count is computed as a long, so a large rows × columns product
                    // cannot overflow int.
                    long cellCount = (long)rowCount * (long)(columnIndex2 - columnIndex + 1);
                    if (fixedStyles != NoValue)
                    {
                        // When the new id equals the inherited id, the own entries are redundant:
                        // their references are released and the rows cleared, and an emptied array
                        // is removed.
                        if (num2 == styleDataId)
                        {
                            long num3 = storage.CellStyles.NextNonEmptyQuickAccessKey(columnIndex - 1, out intervalArray, out int nextIndex);
                            while (num3 != -1L && nextIndex <= columnIndex2)
                            {
                                storage.StyleStorage.Remove(intervalArray, rowIndex, rowCount);
                                intervalArray.ClearInternal(rowIndex, rowCount);
                                if (intervalArray._elementCount == 0)
                                {
                                    storage.CellStyles.SetValueWithQuickAccessKey(num3, null);
                                    result = true;
                                    // Stops at the last column, since the next key lookup would
                                    // start past the range.
                                    if (nextIndex == columnIndex2)
                                    {
                                        return true;
                                    }
                                    num3 = storage.CellStyles.NextNonEmptyQuickAccessKey(nextIndex, out intervalArray, out nextIndex);
                                }
                                else
                                {
                                    num3 = storage.CellStyles.NextNonEmptyQuickAccessKey(num3, out intervalArray, out nextIndex);
                                }
                            }
                            return result;
                        }
                        // Cells that had their own id move their references from the old id to the
                        // new one.
                        storage.StyleStorage.IncreaseRefCount(num2, cellCount);
                        storage.StyleStorage.Remove(fixedStyles, cellCount);
                    }
                    else
                    {
                        // Cells without own entries only gain references to the new id.
                        storage.StyleStorage.IncreaseRefCount(num2, cellCount);
                    }
                    // Each column in the rectangle gets its rows filled with the new id, and a
                    // cell array is created where none exists.
                    int value = columnIndex;
                    intervalArray = storage.CellStyles[columnIndex];
                    while (true)
                    {
                        if (intervalArray == null)
                        {
                            storage.CellStyles[value] = intervalArray = new IntervalArray<int>();
                        }
                        intervalArray.Fill(rowIndex, rowCount, num2);
                        if (value == columnIndex2)
                        {
                            break;
                        }
                        intervalArray = storage.CellStyles[++value];
                    }
                }
                else
                {
                    // The id did not change, so the subclass may undo anything it interned only
                    // for this call.
                    CleanTemporaryIntern(num2, ref styleData);
                }
            }
            return result;
        }

        /// <summary>
        /// Gives a span with no row or column style the interned default style (id 0 after the
        /// change). If that is a real non-zero id, it is stored as the row or column style, its
        /// references added and the span recorded as a segment for the cell fix-up. Returns true if
        /// the block layout changed.
        /// </summary>
        private bool SetUnchanged(int index, int index2, ref RowColumnApplyContext context)
        {
            if (context.DefaultStyleId == NoValue)
            {
                // The default style is interned once and the result cached in the context; a
                // NoValue result becomes 0, which also marks it as computed.
                context.DefaultStyleId = Intern(0, updateApplyment: true, ref context.DefaultStyle);
                if (context.DefaultStyleId == NoValue)
                {
                    context.DefaultStyleId = 0;
                }
            }
            // Unchanged or 0 leaves the span empty, so nothing is recorded.
            if (context.DefaultStyleId != Unchanged && context.DefaultStyleId != 0)
            {
                int count = index2 - index + 1;
                int elementCount = context.PrimaryStyles._elementCount;
                context.PrimaryStyles.Fill(index, count, context.DefaultStyleId);
                context.StyleStorage.IncreaseRefCount(context.DefaultStyleId, (long)count);
                context.Segments.Add(new StyleSegment(index, index2, context.DefaultStyleId));
                if (elementCount != context.PrimaryStyles._elementCount)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// After rows got the default-derived style, cells where those rows cross a styled column
        /// would show the row style instead of the column's. For each column-style block, this
        /// writes the interned column style into those cells wherever it differs from the segment's
        /// style.
        /// </summary>
        private void ComputeUnchangedStyleCellsForRows(ref RowColumnApplyContext context)
        {
            int size = context.Segments._size;
            if (size == 0)
            {
                return;
            }
            StyleSegment[] innerArray = context.Segments._innerArray;
            IntervalArray<int> secondaryStyles = context.SecondaryStyles;
            for (int num = secondaryStyles.NextNonEmptyBlockByIndex(-1, out var index, out var index2, out var value); num >= 0; num = secondaryStyles.NextNonEmptyBlock(num, out index, out index2, out value))
            {
                StyleData curStyleData = context.StyleStorage.Get(value);
                // The column style is interned the same way the cells will be. Unchanged keeps the
                // original id and NoValue becomes 0.
                int num2 = Intern(ref curStyleData, updateApplyment: true);
                if (num2 == NoValue)
                {
                    num2 = 0;
                }
                else if (num2 == Unchanged)
                {
                    num2 = value;
                }
                // num3 tracks the last column of the block already handled; num4 counts the cell
                // entries added, so references are added in one call.
                int num3 = index - 1;
                long num4 = 0L;
                bool restart = true;
                while (restart)
                {
                    restart = false;
                    long nextKey = context.CellStyles.NextNonEmptyQuickAccessKey(num3, out IntervalArray<int> value2, out int nextIndex2);
                    while (nextKey != -1L && nextIndex2 <= index2)
                    {
                        // Columns with no cell array get a new array holding the column style over
                        // each segment that differs. A column where no segment differs is left
                        // null.
                        if (num3 + 1 < nextIndex2)
                        {
                            bool flag = false;
                            for (int i = num3 + 1; i < nextIndex2; i++)
                            {
                                IntervalArray<int> intervalArray = null;
                                for (int j = 0; j != size; j++)
                                {
                                    if (num2 != innerArray[j].StyleId)
                                    {
                                        if (intervalArray == null)
                                        {
                                            intervalArray = new IntervalArray<int>();
                                            flag = true;
                                        }
                                        int length = innerArray[j].Length;
                                        intervalArray.Fill(innerArray[j].Start, length, num2);
                                        num4 += length;
                                    }
                                }
                                context.CellStyles[i] = intervalArray;
                            }
                            // New arrays change the sparse array, so the key walk restarts before
                            // the existing array.
                            if (flag)
                            {
                                num3 = nextIndex2 - 1;
                                restart = true;
                                break;
                            }
                        }
                        // In an existing array, runs of consecutive differing segments are merged
                        // from the first one's start to the last one's end, and FillIfEmpty writes
                        // only rows with no own entry, returning how many it filled.
                        int num5 = -1;
                        int num6 = 0;
                        for (int k = 0; k != size; k++)
                        {
                            if (num2 != innerArray[k].StyleId)
                            {
                                if (num5 == -1)
                                {
                                    num5 = innerArray[k].Start;
                                }
                                num6 = innerArray[k].End;
                            }
                            else if (num5 != -1)
                            {
                                num4 += value2.FillIfEmpty(num5, num6 - num5 + 1, num2);
                                num5 = -1;
                            }
                        }
                        if (num5 != -1)
                        {
                            num4 += value2.FillIfEmpty(num5, num6 - num5 + 1, num2);
                        }
                        num3 = nextIndex2;
                        nextKey = context.CellStyles.NextNonEmptyQuickAccessKey(nextKey, out value2, out nextIndex2);
                    }
                }
                // Columns after the last existing array get new arrays in the same way.
                for (int l = num3 + 1; l <= index2; l++)
                {
                    IntervalArray<int> intervalArray2 = null;
                    for (int m = 0; m != size; m++)
                    {
                        if (num2 != innerArray[m].StyleId)
                        {
                            if (intervalArray2 == null)
                            {
                                intervalArray2 = new IntervalArray<int>();
                            }
                            int length = innerArray[m].Length;
                            intervalArray2.Fill(innerArray[m].Start, length, num2);
                            num4 += length;
                        }
                    }
                    context.CellStyles[l] = intervalArray2;
                }
                // With no cell written, an interned id that nothing references is removed.
                if (num4 != 0)
                {
                    context.StyleStorage.IncreaseRefCount(num2, num4);
                }
                else if (!context.StyleStorage.IsReferenced(num2))
                {
                    context.StyleStorage.Remove(num2, 0L);
                }
            }
        }

        /// <summary>
        /// After columns were restyled, rows with row styles outrank the new column styles. For
        /// each row-style block, this writes the interned row style into empty cells of the
        /// existing column arrays; when every column is covered, it also rewrites or clears the row
        /// style itself.
        /// </summary>
        private void ComputeUnchangedStyleCellsForColumns(ref RowColumnApplyContext context)
        {
            StyleData styleData = StyleData.Empty;
            IntervalArray<int> secondaryStyles = context.SecondaryStyles;
            // flag is true when the change spans every column of the sheet.
            bool flag = context.StartIndex == 0 && context.EndIndex == context.WorksheetStorage._worksheet.ColumnCount - 1;
            int num = -1;
            bool restart = true;
            while (restart)
            {
                restart = false;
                for (int num2 = secondaryStyles.NextNonEmptyBlockByIndex(num, out var index, out var index2, out var value); num2 >= 0; num2 = secondaryStyles.NextNonEmptyBlock(num2, out index, out index2, out value))
                {
                    int num3 = Intern(value, updateApplyment: true, ref styleData);
                    if (num3 == NoValue)
                    {
                        num3 = 0;
                    }
                    // An Unchanged row style needs nothing.
                    if (num3 == Unchanged)
                    {
                        continue;
                    }
                    int num4 = index2 - index + 1;
                    // An unchanged id matters only when every column now holds that same single
                    // column style: the row style is then redundant, so it is cleared and its
                    // references released.
                    if (num3 == value)
                    {
                        if (!flag || context.PrimaryStyles._elementCount != 1 || context.PrimaryStyles._startIndexes[0] != 0 || context.PrimaryStyles._endIndexes[0] != context.WorksheetStorage._worksheet.ColumnCount - 1 || context.PrimaryStyles._values[0] != value)
                        {
                            continue;
                        }
                        secondaryStyles.ClearInternal(index, num4);
                        context.StyleStorage.Remove(value, (long)num4);
                        restart = true;
                        break;
                    }
                    long num5 = 0L;
                    // Cells with no own entry in these rows, in the existing arrays of the chosen
                    // columns, take the new row-derived id.
                    long nextKey = context.CellStyles.NextNonEmptyQuickAccessKey(context.StartIndex - 1, out IntervalArray<int> intervalArray, out int nextIndex);
                    while (nextKey != -1L && nextIndex <= context.EndIndex)
                    {
                        num5 += intervalArray.FillIfEmpty(index, index2 - index + 1, num3);
                        nextKey = context.CellStyles.NextNonEmptyQuickAccessKey(nextKey, out intervalArray, out nextIndex);
                    }
                    // With every column covered, the row style itself becomes the new id (or is
                    // removed for 0), and num moves past the block so the restart does not revisit
                    // it.
                    if (flag)
                    {
                        if (num3 == 0)
                        {
                            secondaryStyles.ClearInternal(index, num4);
                        }
                        else
                        {
                            secondaryStyles.Fill(index, num4, num3);
                            num5 += num4;
                        }
                        num = index2;
                    }
                    // References are added in one call for every cell and row written; an id
                    // written nowhere and referenced by nothing is removed.
                    if (num5 != 0)
                    {
                        context.StyleStorage.IncreaseRefCount(num3, num5);
                    }
                    else if (!context.StyleStorage.IsReferenced(num3))
                    {
                        context.StyleStorage.Remove(num3, 0L);
                    }
                    // The old row-style references are released, and the walk restarts because the
                    // row layer changed.
                    if (flag)
                    {
                        context.StyleStorage.Remove(value, (long)num4);
                        restart = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// An inclusive span of rows or columns that shares one style id.
        /// </summary>
        private struct StyleSegment
        {
            public int Start;

            public int End;

            public int StyleId;

            public StyleSegment(int start, int end, int styleId)
            {
                Start = start;
                End = end;
                StyleId = styleId;
            }

            /// <summary>
            /// Inclusive length, so a segment from 4 to 6 has length 3.
            /// </summary>
            public int Length => End - Start + 1;
        }

        /// <summary>
        /// Per-call state for ApplyRange, passed by ref; Auto layout lets the runtime order the
        /// fields.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct RangeApplyContext
        {
            public int StartColumn;

            public int EndColumn;

            /// <summary>
            /// Column segments from ApplyRange, used with SegmentCount because the buffer may be
            /// longer than its contents.
            /// </summary>
            public StyleSegment[] Segments;

            public int SegmentCount;

            public SparseArray<IntervalArray<int>> CellStyles;

            public StyleModifier Owner;

            public StyleDataStorage StyleStorage;
        }

        /// <summary>
        /// Per-call state for ApplyRowsOrColumns, shared by ref with SetUnchanged and the two cell
        /// fix-up methods.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        private struct RowColumnApplyContext
        {
            /// <summary>
            /// NoValue until SetUnchanged interns the default style; after that, the cached result.
            /// </summary>
            public int DefaultStyleId;

            public StyleModifier Owner;

            public StyleData DefaultStyle;

            public IntervalArray<int> PrimaryStyles;

            public StyleDataStorage StyleStorage;

            /// <summary>
            /// Spans given the default-derived style, read by ComputeUnchangedStyleCellsForRows.
            /// </summary>
            public DynamicArray<StyleSegment> Segments;

            public IntervalArray<int> SecondaryStyles;

            public SparseArray<IntervalArray<int>> CellStyles;

            public int StartIndex;

            public int EndIndex;

            public WorksheetStyleStorage WorksheetStorage;
        }
    }

    /// <summary>
    /// A modifier that sets one fixed StyleData on every cell it reaches, whatever style the cell
    /// had; named styles are left as they are.
    /// </summary>
    internal sealed class CellStyleModifier : StyleModifier
    {
        /// <summary>
        /// The style data placed on every cell.
        /// </summary>
        private StyleData _styleData;

        /// <summary>
        /// Unchanged until the first Intern call, then the cached id of _styleData.
        /// </summary>
        private int _styleDataId;

        public CellStyleModifier(WorksheetStyleStorage worksheetStyleStorage, ref StyleData styleData)
            : base(worksheetStyleStorage)
        {
            _styleData = styleData;
            _styleDataId = Unchanged;
        }

        /// <summary>
        /// Ignores the incoming style and returns the same id every time, interning _styleData on
        /// the first call only. References are raised later by the Apply paths when the id is
        /// placed.
        /// </summary>
        internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
        {
            int styleDataId = _styleDataId;
            if (styleDataId == Unchanged)
            {
                return _styleDataId = _styleDataStorage.Intern(ref _styleData, 0L);
            }
            return styleDataId;
        }

        /// <summary>
        /// Named styles are left untouched.
        /// </summary>
        internal override void Modify(ref NamedStyleData namedStyleData)
        {
        }
    }
}
