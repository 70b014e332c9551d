/*
 * Computes table borders and implements the table's public interfaces over its _rangeRef, header
 * and totals row counts, and _tableStyleSetting flags. ComputeCellBorder walks the table style's
 * elements from last to first, merging each matching element's border into one result. It uses
 * GetCompositedBorderSides to mark which sides of the cell lie on the table's outer edge. The
 * ITable, ITableColumns, ITableRows and ISlicers members turn API calls into resize, toggle and
 * insert operations, then refresh the affected part of the sheet. Data binding members create a
 * TableDataManager lazily, and CreateFormula unparses a structured reference in the requested
 * reference style.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Spreadsheet.Slicers;

namespace GrapeCity.Spreadsheet
{
    public partial class Table : ITable, ITableRows, ITableColumns, IStructuredObject, IComparable<Table>, IAutoFilterOwner, ISortOwner, ISlicers
    {
        #region private Method
        /// <summary>
        /// Builds a cell's border from every table style element that applies to it. Elements are
        /// visited from the last index down to the first, each merged into the running result with
        /// a set of sides. An element counts only when its DxfId is not int.MinValue and its
        /// formatting yields a border. A style with no elements gives Border.Empty.
        /// </summary>
        private Border ComputeCellBorder(int row, int column)
        {
            TableStyleElement[] tableStyleElements = _tableStyle._tableStyleElements;
            int num = tableStyleElements.Length;
            if (num == 0)
            {
                return Border.Empty;
            }

            Border result = Border.Empty;
            Border border = default;
            // Sides of this cell lying on the table's outer edge. Most elements add these to the
            // sides they contribute.
            BorderSides compositedBorderSides = GetBorderSidesForCell(row, column);
            // Cached visible column and row counts from the first data column or row to this cell.
            // -1 means not computed yet, so the layout query runs at most once per call even when
            // several stripe elements match.
            int num2 = -1;
            int num3 = -1;
            Reference rangeRef = _rangeRef;
            int headerRowCount = _headerRowCount;
            int totalsRowCount = _totalsRowCount;
            int row2 = rangeRef.Row;
            // First and last data rows: the header row, if any, is skipped at the top and the
            // totals row, if any, at the bottom. Example: range rows 2–10 with both shown gives
            // data rows 3–9.
            int num4 = ((headerRowCount == 0) ? row2 : (row2 + 1));
            int row3 = rangeRef.Row2;
            int num5 = ((totalsRowCount == 0) ? row3 : (row3 - 1));
            int column2 = rangeRef.Column;
            int column3 = rangeRef.Column2;
            for (int i = num - 1; i >= 0; i--)
            {
                switch (tableStyleElements[i]._type)
                {
                    // Corner elements apply only when the cell is exactly that corner, the
                    // matching row exists, and the matching first or last column setting is on.
                    case TabularStyleElementType.LastTotalCell:
                        if (totalsRowCount != 0 && column == column3 && row == row3 && (_tableStyleSetting & TableStyleSettings.LastColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Composite(ref border, BorderSides.Default);
                        }

                        break;
                    case TabularStyleElementType.FirstTotalCell:
                        if (totalsRowCount != 0 && column == column2 && row == row3 && (_tableStyleSetting & TableStyleSettings.FirstColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, BorderSides.Default);
                        }

                        break;
                    case TabularStyleElementType.LastHeaderCell:
                        if (headerRowCount != 0 && column == column3 && row == row2 && (_tableStyleSetting & TableStyleSettings.LastColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, BorderSides.Default);
                        }

                        break;
                    case TabularStyleElementType.FirstHeaderCell:
                        if (headerRowCount != 0 && column == column2 && row == row2 && (_tableStyleSetting & TableStyleSettings.FirstColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, BorderSides.Default);
                        }

                        break;
                    // The totals row adds its top side to the outer-edge sides, and the header row
                    // below adds its bottom side.
                    case TabularStyleElementType.TotalRow:
                        if (totalsRowCount != 0 && row == row3 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, compositedBorderSides | BorderSides.Top);
                        }

                        break;
                    case TabularStyleElementType.HeaderRow:
                        if (headerRowCount != 0 && row == row2 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, compositedBorderSides | BorderSides.Bottom);
                        }

                        break;
                    case TabularStyleElementType.FirstColumn:
                        if (column == column2 && (_tableStyleSetting & TableStyleSettings.FirstColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, compositedBorderSides | BorderSides.Right);
                        }

                        break;
                    case TabularStyleElementType.LastColumn:
                        if (column == column3 && (_tableStyleSetting & TableStyleSettings.LastColumn) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, compositedBorderSides | BorderSides.Left);
                        }

                        break;
                    case TabularStyleElementType.SecondRowStripe:
                        if (row >= num4 && row <= num5 && (_tableStyleSetting & TableStyleSettings.RowStripes) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            // The first stripe's size is read from the element at index 5, so the
                            // period is both stripe sizes added together.
                            int size = tableStyleElements[5]._size;
                            int size2 = tableStyleElements[i]._size + size;
                            if (num3 == -1)
                            {
                                // Visible rows are counted from the first data row, so the
                                // striping follows visible rows. A count of 0 applies no stripe.
                                num3 = worksheet._layoutManager.GetVisibleRowCount(num4, row);
                            }

                            if (num3 != 0)
                            {
                                int num6 = num3 - 1;
                                // Example: first stripe size 1, second size 1, period 2. A visible
                                // count of 2 gives offset 1, which is at least 1, so the cell is
                                // in the second stripe.
                                int num7 = num6 % size2;
                                if (num7 >= size)
                                {
                                    // The stripe's first and last rows each set one extra
                                    // BorderSides flag. The outer table columns also get Left or
                                    // Right.
                                    BorderSides borderSides = (BorderSides)(((num7 == size) ? 32 : 0) | ((num7 == size2 - 1) ? 4 : 0));
                                    if (column == column2)
                                    {
                                        borderSides |= BorderSides.Left;
                                    }

                                    if (column == column3)
                                    {
                                        borderSides |= BorderSides.Right;
                                    }

                                    result.Merge(ref border, compositedBorderSides | borderSides);
                                }
                            }
                        }

                        break;
                    case TabularStyleElementType.FirstRowStripe:
                        if (row >= num4 && row <= num5 && (_tableStyleSetting & TableStyleSettings.RowStripes) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            int size3 = tableStyleElements[i]._size;
                            int num8 = 6;
                            // The second stripe's size comes from index 6 when the array is that
                            // long, otherwise it defaults to 1.
                            int num9 = size3 + ((num8 < tableStyleElements.Length) ? tableStyleElements[num8]._size : 1);
                            if (num3 == -1)
                            {
                                num3 = worksheet._layoutManager.GetVisibleRowCount(num4, row);
                            }

                            if (num3 != 0)
                            {
                                // Example: size 1 and period 2. A visible count of 3 gives offset
                                // 0, which is below 1, so the cell is in the first stripe; a count
                                // of 2 gives offset 1 and is skipped.
                                int num10 = (num3 - 1) % num9;
                                if (num10 < size3)
                                {
                                    BorderSides borderSides2 = (BorderSides)(((num10 == 0) ? 32 : 0) | ((num10 == size3 - 1) ? 4 : 0));
                                    if (column == column2)
                                    {
                                        borderSides2 |= BorderSides.Left;
                                    }

                                    if (column == column3)
                                    {
                                        borderSides2 |= BorderSides.Right;
                                    }

                                    result.Merge(ref border, compositedBorderSides | borderSides2);
                                }
                            }
                        }

                        break;
                    case TabularStyleElementType.SecondColumnStripe:
                        if (row >= num4 && row <= num5 && (_tableStyleSetting & TableStyleSettings.ColumnStripes) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            // Column stripes mirror row stripes over visible columns counted from
                            // the table's first column. The first stripe's size is read from index
                            // 3.
                            int size4 = tableStyleElements[3]._size;
                            int size5 = tableStyleElements[i]._size + tableStyleElements[3]._size;
                            if (num2 == -1)
                            {
                                num2 = worksheet._layoutManager.GetVisibleColumnCount(column2, column);
                            }

                            if (num2 != 0)
                            {
                                int num11 = num2 - 1;
                                int num12 = num11 % size5;
                                if (num12 >= size4)
                                {
                                    // The stripe's first and last columns each set one BorderSides
                                    // flag, and the first or last data row adds Top or Bottom.
                                    BorderSides borderSides3 = (BorderSides)(((num12 == size4) ? 8 : 0) | ((num12 == size5 - 1) ? 16 : 0));
                                    if (row == num4)
                                    {
                                        borderSides3 |= BorderSides.Top;
                                    }

                                    if (row == num5)
                                    {
                                        borderSides3 |= BorderSides.Bottom;
                                    }

                                    result.Merge(ref border, compositedBorderSides | borderSides3);
                                }
                            }
                        }

                        break;
                    case TabularStyleElementType.FirstColumnStripe:
                        if (row >= num4 && row <= num5 && (_tableStyleSetting & TableStyleSettings.ColumnStripes) != 0 && tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            int size6 = tableStyleElements[i]._size;
                            int num13 = 4;
                            // The second column stripe's size comes from index 4 when present,
                            // otherwise 1.
                            int num14 = size6 + ((num13 < tableStyleElements.Length) ? tableStyleElements[num13]._size : 1);
                            if (num2 == -1)
                            {
                                num2 = worksheet._layoutManager.GetVisibleColumnCount(column2, column);
                            }

                            if (num2 != 0)
                            {
                                int num15 = (num2 - 1) % num14;
                                if (num15 < size6)
                                {
                                    BorderSides borderSides4 = (BorderSides)(((num15 == 0) ? 8 : 0) | ((num15 == size6 - 1) ? 16 : 0));
                                    if (row == num4)
                                    {
                                        borderSides4 |= BorderSides.Top;
                                    }

                                    if (row == num5)
                                    {
                                        borderSides4 |= BorderSides.Bottom;
                                    }

                                    result.Merge(ref border, compositedBorderSides | borderSides4);
                                }
                            }
                        }

                        break;
                    // The whole-table element contributes only the cell's outer-edge sides.
                    case TabularStyleElementType.WholeTable:
                        if (tableStyleElements[i].DxfId != int.MinValue && tableStyleElements[i].Formatting.TryGetBorder(ref border))
                        {
                            result.Merge(ref border, compositedBorderSides);
                        }

                        break;
                }
            }

            // Table borders never carry a diagonal: the result's diagonal style is always reset to
            // Unset.
            result._diagonal._style = BorderLineStyle.Unset;
            return result;
        }

        private BorderSides GetBorderSidesForCell(int row, int column)
        {
            return GetCompositedBorderSides(row, column, ref _rangeRef);
        }

        /// <summary>
        /// Returns the sides of the cell that lie on the outer edge of rangeRef. Example: for rows
        /// 2–5 and columns 1–3, cell (2,1) gives Left|Top, (5,3) gives Bottom|Right and (3,2) gives
        /// None. A single-cell range returns BorderSides.Default instead of the four sides.
        /// </summary>
        internal static BorderSides GetCompositedBorderSides(int row, int column, ref Reference rangeRef)
        {
            if (row == rangeRef.Row)
            {
                if (row == rangeRef.Row2)
                {
                    if (column == rangeRef.Column)
                    {
                        if (column == rangeRef.Column2)
                        {
                            return BorderSides.Default;
                        }

                        return BorderSides.Bottom | BorderSides.Left | BorderSides.Top;
                    }

                    if (column == rangeRef.Column2)
                    {
                        return BorderSides.Bottom | BorderSides.Right | BorderSides.Top;
                    }

                    return BorderSides.Bottom | BorderSides.Top;
                }

                if (column == rangeRef.Column)
                {
                    if (column == rangeRef.Column2)
                    {
                        return BorderSides.Left | BorderSides.Right | BorderSides.Top;
                    }

                    return BorderSides.Left | BorderSides.Top;
                }

                if (column == rangeRef.Column2)
                {
                    return BorderSides.Right | BorderSides.Top;
                }

                return BorderSides.Top;
            }

            if (row == rangeRef.Row2)
            {
                if (column == rangeRef.Column)
                {
                    if (column == rangeRef.Column2)
                    {
                        return BorderSides.Bottom | BorderSides.Left | BorderSides.Right;
                    }

                    return BorderSides.Bottom | BorderSides.Left;
                }

                if (column == rangeRef.Column2)
                {
                    return BorderSides.Bottom | BorderSides.Right;
                }

                return BorderSides.Bottom;
            }

            if (column == rangeRef.Column)
            {
                if (column == rangeRef.Column2)
                {
                    return BorderSides.Left | BorderSides.Right;
                }

                return BorderSides.Left;
            }

            if (column == rangeRef.Column2)
            {
                return BorderSides.Right;
            }

            return BorderSides.None;
        }
        #endregion

        #region IComparable

        /// <summary>
        /// Orders tables by the difference of their _id values.
        /// </summary>
        int IComparable<Table>.CompareTo(Table other)
        {
            return (int)(_id - other._id);
        }
        #endregion

        #region Function for Undo/Redo

        /// <summary>
        /// Rewrites each column's totals-row formula for a structural change. The context row stays
        /// adjustData.Row, and the context column steps across the table from adjustData.Column. A
        /// column's expression is replaced only when AdjustExpression returns a different instance.
        /// </summary>
        internal void AdjustTotalRowFormula(AdjustExpressionData adjustData)
        {
            var view = workbookSet._calcEngine;
            var total_column_count = _tableColumns.Length;
            adjustData.ContextRow = adjustData.Row;
            for (int column = 0; column < total_column_count; column++)
            {
                adjustData.ContextColumn = adjustData.Column + column;
                var expression = _tableColumns[column]._totalsRowExpression;
                if (expression is not null)
                {
                    var adjusted_expression = view.AdjustExpression(expression, ref adjustData);
                    if (!ReferenceEquals(expression, adjusted_expression))
                        _tableColumns[column]._totalsRowExpression = adjusted_expression;
                }
            }
        }
        #endregion

        /// <summary>
        /// Adds one reference to every differential format the table and its columns point at;
        /// int.MinValue means none is set. Each call adds another reference.
        /// </summary>
        internal void EnsureFormattingRefCountCorrected()
        {
            var sharedFormatStyles = worksheet._workbook._styles._workbookStyleStorage._differentialFormats;
            if (_headerRowDxfId != int.MinValue)
            {
                sharedFormatStyles.IncreaseRefCount(_headerRowDxfId);
            }

            if (_firstColumnDxfId != int.MinValue)
            {
                sharedFormatStyles.IncreaseRefCount(_firstColumnDxfId);
            }

            if (_dataRowDxfId != int.MinValue)
            {
                sharedFormatStyles.IncreaseRefCount(_dataRowDxfId);
            }

            if (_totalsRowDxfId != int.MinValue)
            {
                sharedFormatStyles.IncreaseRefCount(_totalsRowDxfId);
            }

            if (_lastColumnDxfId != int.MinValue)
            {
                sharedFormatStyles.IncreaseRefCount(_lastColumnDxfId);
            }

            var allColumns = _tableColumns;
            for (int i = 0, count = ColumnCount; i < count; i++)
            {
                allColumns[i].EnsureFormattingRefCountCorrected(sharedFormatStyles);
            }
        }

        /// <summary>
        /// Empty hook that derived tables can override.
        /// </summary>
        internal virtual void OnAdding(Worksheet worksheet, int row, int column, int row2, int column2)
        {
        }

        #region ITable

        /// <summary>
        /// Resize takes a column span plus a row count, so each overload reduces its input to that
        /// form and reports only Success.
        /// </summary>
        bool ITable.Resize(int column, int column2, int rowCount)
        {
            return Resize(column, column2, rowCount, true).Success;
        }

        bool ITable.Resize(string reference)
        {
            RangeReference rangeReference = default;
            // The A1 text is parsed relative to row 0, column 0. Text that does not parse returns
            // false without resizing.
            if (FormulaEngine.TryParseA1ReferenceInternal(reference, 0, 0, ref rangeReference))
            {
                return Resize(rangeReference.Column, rangeReference.Column2, rangeReference.RowCount, true).Success;
            }

            return false;
        }

        bool ITable.Resize(IRange range)
        {
            int row = range.Row;
            int column = range.Column;
            int row2 = range.Row2;
            int column2 = range.Column2;
            // The range is clipped to the sheet's accessible area before its row count is derived.
            worksheet.RefineAccessibleRangeReference(ref row, ref column, ref row2, ref column2);
            return Resize(column, column2, row2 - row + 1, true).Success;
        }

        IWorksheet ITable.Worksheet
        {
            get { return worksheet; }
        }

        /// <summary>
        /// Returns null when the totals row is hidden, otherwise the single TotalsRow across the
        /// table's columns.
        /// </summary>
        IRange ITable.TotalsRowRange
        {
            get
            {
                if (ShowTotals)
                {
                    Reference rangeRef = _rangeRef;
                    int totalsRow = TotalsRow;
                    return new API.Range(worksheet, totalsRow, rangeRef.Column, totalsRow, rangeRef.Column2, true);
                }

                return null;
            }
        }

        /// <summary>
        /// Drops the header row from the top and the totals row from the bottom when they are
        /// shown. Example: rows 2–10 with both shown gives rows 3–9.
        /// </summary>
        IRange ITable.DataBodyRange
        {
            get
            {
                Reference rangeRef = _rangeRef;
                if (ShowHeaders)
                {
                    rangeRef.Row++;
                }

                if (ShowTotals)
                {
                    rangeRef.Row2--;
                }

                return new API.Range(worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, true);
            }
        }

        IRange ITable.HeaderRowRange
        {
            get
            {
                if (ShowHeaders)
                {
                    Reference rangeRef = _rangeRef;
                    int headerRow = rangeRef.Row;
                    return new API.Range(worksheet, headerRow, rangeRef.Column, headerRow, rangeRef.Column2, true);
                }

                return null;
            }
        }

        IRange ITable.Range
        {
            get
            {
                Reference rangeRef = _rangeRef;
                return new API.Range(worksheet, rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, true);
            }
        }

        bool ITable.ShowTableStyleRowStripes
        {
            get { return (_tableStyleSetting & TableStyleSettings.RowStripes) != 0; }
            // Flips one style flag and redraws the whole table range, since striping and edge
            // formatting can change any cell.
            set
            {
                if (value)
                {
                    _tableStyleSetting |= TableStyleSettings.RowStripes;
                }
                else
                {
                    _tableStyleSetting &= ~TableStyleSettings.RowStripes;
                }

                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        bool ITable.ShowTableStyleLastColumn
        {
            get { return (_tableStyleSetting & TableStyleSettings.LastColumn) != 0; }
            set
            {
                if (value)
                {
                    _tableStyleSetting |= TableStyleSettings.LastColumn;
                }
                else
                {
                    _tableStyleSetting &= ~TableStyleSettings.LastColumn;
                }

                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        bool ITable.ShowTableStyleFirstColumn
        {
            get { return (_tableStyleSetting & TableStyleSettings.FirstColumn) != 0; }
            set
            {
                if (value)
                {
                    _tableStyleSetting |= TableStyleSettings.FirstColumn;
                }
                else
                {
                    _tableStyleSetting &= ~TableStyleSettings.FirstColumn;
                }

                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        bool ITable.ShowTableStyleColumnStripes
        {
            get { return (_tableStyleSetting & TableStyleSettings.ColumnStripes) != 0; }
            set
            {
                if (value)
                {
                    _tableStyleSetting |= TableStyleSettings.ColumnStripes;
                }
                else
                {
                    _tableStyleSetting &= ~TableStyleSettings.ColumnStripes;
                }

                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        bool ITable.ShowAutoFilterDropDown
        {
            get { return ShowAutoFilterDropDown; }
            // Setting the current value returns early without a refresh. Otherwise only the header
            // row, where the dropdowns sit, is redrawn.
            set
            {
                if (value)
                {
                    if (ShowAutoFilterDropDown)
                    {
                        return;
                    }

                    ShowAutoFilterDropDown = true;
                }
                else
                {
                    if (!ShowAutoFilterDropDown)
                    {
                        return;
                    }

                    ShowAutoFilterDropDown = false;
                }

                Reference headerRange = _rangeRef;
                headerRange.Row2 = headerRange.Row;
                worksheet.RefreshUI(ref headerRange, ActionCategory.Table | ActionCategory.AutoFilter, this);
            }
        }

        bool ITable.ShowAutoFilter
        {
            get { return _autoFilter != null; }
            set
            {
                if (value)
                {
                    // Turning the filter on without a header row only toggles the headers and
                    // returns early, without creating the filter or refreshing here. A filter that
                    // already exists is not recreated.
                    if (ShowHeaders)
                    {
                        if (_autoFilter == null)
                        {
                            CreateAutoFilter(worksheet);
                            UpdateSlicerCaches(true);
                        }
                    }
                    else
                    {
                        ToggleHeaders();
                        return;
                    }
                }
                else if (_autoFilter != null)
                {
                    _autoFilter.Delete();
                }

                Reference headerRange = _rangeRef;
                headerRange.Row2 = headerRange.Row;
                worksheet.RefreshUI(ref headerRange, ActionCategory.Table | ActionCategory.AutoFilter, this);
            }
        }

        bool ITable.ShowHeaders
        {
            get { return ShowHeaders; }
            set
            {
                // The refresh category depends on whether the active cell lies in a table that
                // needs rich values updated.
                ActionCategory category = (ActionCategory)(RequireUpdatingRichValue() ? 84 : 20);
                Reference refreshRange = _rangeRef;
                if (value)
                {
                    if (ShowHeaders)
                    {
                        return;
                    }

                    ToggleHeaders();
                }
                else if (ShowHeaders)
                {
                    // When hiding headers, only the current top row is redrawn. When showing them,
                    // the range captured before the toggle is redrawn.
                    refreshRange.Row2 = refreshRange.Row;
                    ToggleHeaders();
                }
                else
                {
                    return;
                }

                worksheet.RefreshUI(ref refreshRange, category, this);
            }
        }

        /// <summary>
        /// True only when the calc engine has the FieldValue feature enabled and the active cell
        /// lies inside the table range.
        /// </summary>
        internal bool RequireUpdatingRichValue()
        {
            if ((workbookSet._calcEngine._CalcFeatures & _CalcFeatures.FieldValue) != 0)
            {
                int activeRow, activeColumn;
                worksheet.View.GetActiveCell(out activeRow, out activeColumn);
                return _rangeRef.Contains(activeRow, activeColumn);
            }

            return false;
        }

        bool ITable.ShowTotals
        {
            get { return ShowTotals; }
            set
            {
                Reference refreshRange = _rangeRef;
                // The refresh range is taken from the totals count before toggling. For example,
                // Row2 10 with a totals row shown gives just row 10.
                refreshRange.Row = refreshRange.Row2 - _totalsRowCount + 1;
                if (value)
                {
                    if (ShowTotals)
                    {
                        return;
                    }

                    ToggleTotals();
                }
                else
                {
                    if (!ShowTotals)
                    {
                        return;
                    }

                    ToggleTotals();
                }

                worksheet.RefreshUI(ref refreshRange, ActionCategory.Table, this);
            }
        }

        ITableStyle ITable.TableStyle
        {
            get { return TableStyle; }
            set
            {
                // A value that is not a TableStyle is passed on as null.
                ApplyTableStyle(value as TableStyle);
                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        string ITable.TableStyleName
        {
            get
            {
                TableStyle tableStyle = TableStyle;
                if (tableStyle != null)
                {
                    return tableStyle._name;
                }

                // A table with no style reports an empty name rather than null.
                return string.Empty;
            }
            set
            {
                ApplyTableStyle(value);
                worksheet.RefreshUI(ref _rangeRef, ActionCategory.Table, this);
            }
        }

        ITableColumns ITable.TableColumns
        {
            get { return this; }
        }

        ITableRows ITable.TableRows
        {
            get { return this; }
        }

        ISlicers ITable.Slicers
        {
            get { return this; }
        }
        #endregion

        /// <summary>
        /// Maps the internal error codes -3 and -2 to specific messages; any other code gets the
        /// Table.IsShifted text.
        /// </summary>
        internal static string GetErrorText(int errorCode)
        {
            switch (errorCode)
            {
                case -3:
                    return Localizer.Exceptions.GetLocalizedText("Table.OverlapFilter", null);
                case -2:
                    return Localizer.Exceptions.GetLocalizedText("Table.CrossOverSpan", null);
                default:
                    return Localizer.Exceptions.GetLocalizedText("Table.IsShifted", null);
            }
        }

        #region ITableColumns

        int ITableColumns.Count
        {
            get { return ColumnCount; }
        }

        /// <summary>
        /// Out-of-range indexes return null rather than throwing. Each access creates a new
        /// TableColumnImpl wrapper.
        /// </summary>
        ITableColumn ITableColumns.this[int index]
        {
            get
            {
                if (index < 0 || index >= ColumnCount)
                {
                    return null;
                }

                return new TableColumnImpl(this, index);
            }
        }

        ITableColumn ITableColumns.this[string name]
        {
            get
            {
                uint columnId;
                // Names resolve through the column id map to a position, so a stale id whose index
                // falls out of range also yields null.
                if (!string.IsNullOrEmpty(name) && _columnNamesToIDs.TryGetValue(name, out columnId))
                {
                    int index = GetColumnIndexInternal(columnId);
                    if (index < 0 || index >= ColumnCount)
                    {
                        return null;
                    }

                    return new TableColumnImpl(this, index);
                }

                return null;
            }
        }

        /// <summary>
        /// A negative position appends at the end. Positions past the end, or counts of 0 or less,
        /// return null, as does a failed insert; on success the column at position is returned.
        /// </summary>
        ITableColumn ITableColumns.Add(int position, int count)
        {
            if (position < 0)
            {
                position = ColumnCount;
            }

            if (position <= ColumnCount && count > 0)
            {
                if (InsertColumns(position, count).Success)
                {
                    return new TableColumnImpl(this, position);
                }
            }

            return null;
        }
        #endregion

        #region ITableRows

        ITableRow ITableRows.this[int index]
        {
            get
            {
                if (index < 0 || index >= DataRowCount)
                {
                    return null;
                }

                return new TableRowImpl(this, index);
            }
        }

        int ITableRows.Count
        {
            get { return DataRowCount; }
        }

        /// <summary>
        /// A negative position appends after the last data row. The result wraps the first inserted
        /// row, or is null if nothing was inserted.
        /// </summary>
        ITableRow ITableRows.Add(int position, bool alwaysInsert, int count)
        {
            if (position < 0)
            {
                position = DataRowCount;
            }

            AdjustExpressionData adjustData = default;
            if (AddRows(position, alwaysInsert, count, ref adjustData))
            {
                return new TableRowImpl(this, position);
            }

            return null;
        }

        /// <summary>
        /// Inserts count data rows at position, which may equal DataRowCount to append. Any other
        /// out-of-range position, or a count of 0 or less, returns false without inserting.
        /// </summary>
        internal bool AddRows(int position, bool alwaysInsert, int count, ref AdjustExpressionData adjustData)
        {
            if (position < 0)
            {
                position = DataRowCount;
            }

            if (position <= DataRowCount && count > 0)
            {
                return InsertRowsInternal(position, count, alwaysInsert, ref adjustData, true).Success;
            }

            return false;
        }
        #endregion

        #region Data binding

        /// <summary>
        /// Creates the data manager on first access and keeps it for later calls.
        /// </summary>
        internal TableDataManager DataManager
        {
            get
            {
                var dataManager = _dataManager;
                if (dataManager == null)
                {
                    return _dataManager = new TableDataManager(this);
                }

                return dataManager;
            }
        }

        public bool AutoGenerateColumns
        {
            // Reads without creating a manager: a table never bound reports true.
            get
            {
                var dataManager = _dataManager;
                return dataManager == null || dataManager.AutoGenerateColumns;
            }
            set { DataManager.AutoGenerateColumns = value; }
        }

        public object DataSource
        {
            // Null until a data manager exists; the setter creates one.
            get { return _dataManager?.DataSourceInternal; }
            set { DataManager.SetDataSourceInternal(value, true); }
        }

        public bool DataAllowAddNew
        {
            get
            {
                if (_dataManager == null)
                {
                    return false;
                }

                return _dataManager.DataAllowAddNew;
            }
            set { DataManager.DataAllowAddNew = value; }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// column1 and column2 are positions in the table, converted here to column ids; a negative
        /// value leaves that column unspecified.
        /// </summary>
        public string CreateFormula(Worksheet contextSheet, int contextRow, int contextColumn, StructuredItemSpecifiers itemSpecifiers, int column1 = -1, int column2 = -1, bool isA1Reference = true)
        {
            if (column1 >= 0)
            {
                column1 = (int)_tableColumns[column1]._id;
            }

            if (column2 >= 0)
            {
                column2 = (int)_tableColumns[column2]._id;
            }

            StringBuilder builder = StringBuilderCache.Acquire(16);
            var expression = new StructuredReferenceExpression(this, itemSpecifiers, column1, column2);
            var formulaEngine = worksheet._workbook._formulaEngine;
            // The formula engine switches context only when its current reference style differs.
            // In that case the context sheet, row and column are used, and the switch is undone
            // after unparsing.
            bool switchContext = formulaEngine._isA1Reference != isA1Reference;
            if (switchContext)
            {
                formulaEngine.EnterContext(contextSheet, contextRow, contextColumn, isA1Reference);
            }

            expression.Unparse(formulaEngine, builder);
            if (switchContext)
            {
                formulaEngine.ExitContext();
            }

            return StringBuilderCache.GetStringAndRelease(builder);
        }
        #endregion

        #region ISlicers

        /// <summary>
        /// Slicers are grouped under slicer caches, so the count sums each cache's _usingSlicers
        /// list.
        /// </summary>
        int ISlicers.Count
        {
            get
            {
                int cacheCount = _slicerCaches._size;
                int total = 0;
                for (int i = 0; i < cacheCount; i++)
                {
                    total += _slicerCaches._innerArray[i]._usingSlicers._size;
                }

                return total;
            }
        }

        ISlicer ISlicers.this[int index]
        {
            get
            {
                // Walks the caches, subtracting each cache's slicer count from index. Example:
                // caches holding 2 and 3 slicers map index 3 to the second cache's slicer 1.
                // Indexes past the total return null.
                for (int cacheCount = _slicerCaches._size, i = 0; i < cacheCount; i++)
                {
                    TabularSlicerCache slicerCache = _slicerCaches._innerArray[i];
                    int slicerCount = slicerCache._usingSlicers._size;
                    if (index < slicerCount)
                    {
                        return slicerCache._usingSlicers._innerArray[index];
                    }

                    index -= slicerCount;
                }

                return null;
            }
        }

        ISlicer ISlicers.this[string name]
        {
            get
            {
                IWorksheet sheet = Worksheet;
                // The name is looked up across the whole sheet, so a slicer whose cache belongs to
                // another table returns null.
                ISlicer slicer = sheet.Slicers[name];
                if (slicer == null || !ReferenceEquals(slicer.SlicerCache.ListObject, this))
                {
                    return null;
                }

                return slicer;
            }
        }

        ISlicer ISlicers.Add(IWorksheet destinationSheet, string name, string caption, int top, int left, int width, int height)
        {
            // Always returns null without adding a slicer.
            return null;
        }
        #endregion

        /// <summary>
        /// Describes an inclusive span of table columns needing synchronization. Auto layout lets
        /// the runtime order its fields.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct SyncRequiredTableColumnSegment
        {
            /// <summary>
            /// A non-binding segment whose flags choose which column parts to sync.
            /// </summary>
            public SyncRequiredTableColumnSegment(Table table, int column, int column2, bool clearOldNames, bool syncColumnName, bool syncTotalsRow)
            {
                Table = table;
                Column = column;
                Column2 = column2;
                ClearOldNames = clearOldNames;
                SyncColumnName = syncColumnName;
                SyncTotalsRow = syncTotalsRow;
                IsBinding = false;
            }

            /// <summary>
            /// A binding segment: IsBinding is set and the name and totals-row flags stay false.
            /// </summary>
            public SyncRequiredTableColumnSegment(Table table, int tableColumn, int tableColumn2)
            {
                Table = table;
                Column = tableColumn;
                Column2 = tableColumn2;
                ClearOldNames = false;
                SyncColumnName = false;
                SyncTotalsRow = false;
                IsBinding = true;
            }

            public Table Table;

            public int Column;

            public int Column2;

            /// <summary>
            /// Inclusive span, so Column 2 and Column2 4 give 3.
            /// </summary>
            public int ColumnCount
            {
                get { return Column2 - Column + 1; }
            }

            public bool ClearOldNames;

            public bool SyncColumnName;

            public bool SyncTotalsRow;

            public bool IsBinding;
        }
    }
}
