/*
 * Extends the core auto-filter with the operations the Windows spreadsheet control needs on its
 * per-column filter entries. The entries are kept in _filterColumns, whose first
 * _filterColumnsLength slots are in use, and are looked up by range-relative column through
 * BinarySearchAutoFilterColumn. Callers read and rewrite those entries, their filter lists and
 * their extension data. They can also ask which rows are visible or filtered out; the answer
 * combines each entry's _filteredOutBitmap, and Reapply rebuilds that bitmap whenever it is
 * missing. A range whose Row is -1 is treated as whole columns covering every worksheet row;
 * otherwise its first row is skipped as a header. Whole-column moves re-key filter entries and
 * sort fields, then resize the range and register it again with the worksheet's action manager.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System.Xml;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal class SpreadAutoFilterBase : GrapeCity.Spreadsheet.AutoFilter
    {
        /// <summary>
        /// Lets the base compute the entry first. Then, only when both a row style and a cell style
        /// are given, it falls back to the row style for what the entry still lacks: the fill when
        /// FillId is still unset, and the font colour when the entry's colour is automatic and the
        /// cell style has no font.
        /// </summary>
        internal sealed override void GetCompositeFilterData(Workbook workbook, int row, int column, int cellStyleID, int rowStyleID, int columnNumberFormatId, bool excludeStyles, ref FilterDataEntry filterDataEntry)
        {
            base.GetCompositeFilterData(workbook, row, column, cellStyleID, rowStyleID, columnNumberFormatId, excludeStyles, ref filterDataEntry);
            // int.MinValue is the "no style" marker for both ids; when either is missing, the base
            // result stands.
            if (rowStyleID != int.MinValue && cellStyleID != int.MinValue)
            {
                WorkbookStyleStorage workbookStyleStorage = workbook._styles._workbookStyleStorage;
                StyleData[] styles = workbookStyleStorage._styleDatas._valueLookup;
                WorksheetStyleStorage worksheetStyleStorage = Worksheet._styleStorage;
                StyleData rowstyl = styles[rowStyleID];
                bool flattenStyles = workbook._styles.IsFlattenStyles;
                // Unless styles are flattened, a style that carries extended data or a name is
                // resolved through LookupNamedStyle before its ids are read.
                if (!flattenStyles)
                {
                    if (rowstyl._extended != null || rowstyl._name != null)
                    {
                        worksheetStyleStorage.LookupNamedStyle(ref rowstyl);
                    }
                }

                StyleData cellstyl = styles[cellStyleID];
                if (!flattenStyles)
                {
                    if (cellstyl._extended != null || cellstyl._name != null)
                    {
                        worksheetStyleStorage.LookupNamedStyle(ref cellstyl);
                    }
                }
                // Only a fill that the base left unset is replaced, so a cell fill wins over the
                // row fill.
                if (filterDataEntry.FillId == int.MinValue)
                    filterDataEntry.FillId = rowstyl._fillID;

                // A cell style with its own font keeps the automatic colour; only a cell without a
                // font inherits the row font's colour.
                if (filterDataEntry.FontColor.IsAutoColor() == true && cellstyl._fontID == int.MinValue)
                {
                    var tempFontId = rowstyl._fontID;
                    if (tempFontId != int.MinValue)
                    {
                        Font font = workbookStyleStorage._fonts._valueLookup[tempFontId];
                        // When the font's attribute flag with value 1024 is clear, the font is
                        // treated as having the internal automatic colour.
                        Color tfColor = ((int)font._attributes & 1024) != 0 ? font._color : Color.AutoInternal;
                        // Anything other than a plain ARGB value with no known colour is converted
                        // to ARGB by the workbook's colour manager before it is stored in the
                        // entry.
                        if (tfColor._colorType != ColorType.ARGB || tfColor._knownColor != 0)
                        {
                            tfColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, tfColor);
                        }
                        filterDataEntry.FontColor = tfColor;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the auto-filter element only when the import options ask for auto-filters;
        /// otherwise OpenXmlHelper.IgnoreReadingElement skips the element so the reader moves past
        /// it.
        /// </summary>
        internal override void ImportExcel(XmlReader reader, IAutoFilterOwner filterContainer, ImportContext context)
        {

            if ((context.Options & ImportOptions.ImportAutoFilter) != 0)
            {
                base.ImportExcel(reader, filterContainer, context);
                
            }
            else
                OpenXmlHelper.IgnoreReadingElement(reader);
        }


        public SpreadAutoFilterBase(IAutoFilterOwner container, Reference range, IndexBitmap hiddenBitmap)
             : base(container, range, hiddenBitmap)
        {

        }

        /// <summary>
        /// Attaches extension data to the entry for a range-relative column, and creates an empty
        /// entry for that column when none exists yet.
        /// </summary>
        internal void SetObjectExtendData(int column, object extendData)
        {
            int index = this.BinarySearchAutoFilterColumn(column);
            if (index > -1)
            {
                SetExtendDataByIndex(index, extendData);
            }
            else
            {
                // A new entry starts from AutoFilterColumn.Empty with only the column index and
                // extension data set; AddEmptyAutoFilterColumns then links it to this filter and
                // adds it.
                AutoFilterColumn autoFilterColumn = AutoFilterColumn.Empty;
                autoFilterColumn._columnIndex = column;
                autoFilterColumn._extendData = extendData;

                this.AddEmptyAutoFilterColumns(ref autoFilterColumn);
            }
        }

        /// <summary>
        /// index is a slot in _filterColumns, not a column number; callers get it from
        /// BinarySearchAutoFilterColumn or GetIndexByColumnIndex.
        /// </summary>
        internal void SetExtendDataByIndex(int index, object extendData)
        {
            _filterColumns[index]._extendData = extendData;
        }

        /// <summary>
        /// Swaps the filter at index with the last filter of the column's entry. Nothing happens
        /// when the column has no entry or index is outside 0 to filterLength - 1. For example,
        /// filters [A, B, C] with index 0 become [C, B, A].
        /// </summary>
        internal void SwapWithLastItem(int index, int column)
        {
            int autofilterColumnIndex = this.BinarySearchAutoFilterColumn(column);
            if (autofilterColumnIndex < 0)
                return;
            int filterLength = _filterColumns[autofilterColumnIndex]._filterLength;
            if (index < 0 || index > filterLength - 1)
                return;
            var filters = _filterColumns[autofilterColumnIndex]._filters;
            var lastItem = filters[filterLength - 1];
            filters[filterLength - 1] = filters[index];
            filters[index] = lastItem;

        }

        /// <summary>
        /// Moves the column's last filter into slot index and shifts the filters from index onward
        /// one slot to the right. For example, [A, B, C, D] with index 1 becomes [A, D, B, C]; an
        /// active index of 3 becomes 1, an active index of 2 becomes 3, and 0 stays 0.
        /// </summary>
        internal void ChangeLastFilterItemPosition(int index, int column)
        {
            int aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(column);
            if (aoutoFilterColumnIndex < 0) return;
            var filters = _filterColumns[aoutoFilterColumnIndex]._filters;
            // The last item is saved first because the shift below overwrites its slot.
            Filter lastItem = filters[_filterColumns[aoutoFilterColumnIndex]._filterLength - 1];
            if (index < 0 || index > _filterColumns[aoutoFilterColumnIndex]._filterLength - 1)
            {
                return;
            }
            // Array.Copy handles the overlapping source and destination, moving filterLength -
            // index - 1 items one slot to the right.
            Array.Copy(_filterColumns[aoutoFilterColumnIndex]._filters, index, _filterColumns[aoutoFilterColumnIndex]._filters, index + 1, _filterColumns[aoutoFilterColumnIndex]._filterLength - index - 1);
            _filterColumns[aoutoFilterColumnIndex]._filters[index] = lastItem;
            // An active index at or after the insert point moves up by one so it still points at
            // the same filter; an active last filter follows it to index.
            _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex = _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex == _filterColumns[aoutoFilterColumnIndex]._filterLength - 1 ? index : (_filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex < index ? _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex : _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex + 1);
        }

        /// <summary>
        /// Returns the owner as IAutoFilterOwner, or null when the container does not implement
        /// that interface.
        /// </summary>
        internal IAutoFilterOwner ScContainer
        {
            get
            {
                return this.Container as IAutoFilterOwner;
            }
        }

        /// <summary>
        /// Returns the number of filters held for a range-relative column, or 0 when the column has
        /// no entry.
        /// </summary>
        internal int GetFilterLength(int column)
        {
            int aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(column);
            if (aoutoFilterColumnIndex < 0)
                return 0;
            return _filterColumns[aoutoFilterColumnIndex]._filterLength;
        }
        internal void RemoveFilterInternal()
        {
            this.Container.RemoveFilter();
        }

        /// <summary>
        /// Returns the owning SpreadWorksheet, or null when there is no container; the cast goes
        /// through object and throws if the worksheet is of another type.
        /// </summary>
        internal SpreadWorksheet Worksheet
        {
            get
            {
                if (this.Container != null)
                    return (SpreadWorksheet)(object)this.Container.Worksheet;
                return null;
            }
        }
        internal override IndexBitmap GetResultStorage()
        {
            return base.GetResultStorage();
        }

        internal override bool IsHiddenRowFilter()
        {
            return base.IsHiddenRowFilter();
        }

        internal override void ProcessVisibilityStorage(int columnIndex, IndexBitmap hiddenStorage)
        {
            base.ProcessVisibilityStorage(columnIndex, hiddenStorage);
        }
        internal Filter GetActiveFilterFromColumnIndex(int columnIndex)
        {
            return this[columnIndex].ActiveFilter;
        }

        /// <summary>
        /// Clears the entry's extension data, then removes the entry at slot index through
        /// RemoveFilter with filter index -1; a negative index does nothing.
        /// </summary>
        internal void RemoveEntireFilterColumnAtIndex(int index)
        {
            if (index > -1)
            {
                var extendData = (FCDExtendDataBase)_filterColumns[index]._extendData;
                _filterColumns[index]._extendData = null;
                RemoveFilter(index, _filterColumns[index].ColumnIndex, -1, true);
            }
        }

        internal void RemoveFilterInternal(int index, int columnIndex, int filterIndex)
        {
            RemoveFilter(index, columnIndex, filterIndex, true);
        }

        /// <summary>
        /// GetMinColumnIndex and GetMaxColumnIndex read the first and last used slots, so they need
        /// at least one entry and depend on the slots being ordered by column.
        /// </summary>
        internal int GetMinColumnIndex()
        {
            return _filterColumns[0].ColumnIndex;
        }

        internal int GetMaxColumnIndex()
        {
            return _filterColumns[_filterColumnsLength - 1].ColumnIndex;
        }
        /// <summary>
        /// Maps a range-relative column to its slot and turns any negative search result into -1.
        /// </summary>
        internal int GetIndexByColumnIndex(int columnIndex)
        {
            var aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(columnIndex);
            if (aoutoFilterColumnIndex < 0) return -1;
            return aoutoFilterColumnIndex;
        }

        internal int GetColumnIndexByIndex(int index)
        {
            return _filterColumns[index].ColumnIndex;
        }

        internal int GetDirectFilterColumnsLength()
        {
            return _filterColumnsLength;
        }

        internal void InsertAutoFilterColumns(int columnIndex, int count)
        {
            this.InsertColumns(columnIndex, count);
        }

        /// <summary>
        /// Sets the entry's back-reference to this filter before adding it, so the stored entry
        /// knows its owner.
        /// </summary>
        internal void AddEmptyAutoFilterColumns(ref AutoFilterColumn autoFilterColumn)
        {
            autoFilterColumn._autoFilter = this;

            this.AddAutoFilterColumn(ref autoFilterColumn);
        }

        internal bool RemoveColumnsInternal(int columnIndex, int count)
        {
            return this.RemoveColumns(columnIndex, count);
        }

        /// <summary>
        /// ActiveFilterIndex -1 marks an entry with no active filter, and a column without an entry
        /// counts as unfiltered.
        /// </summary>
        internal bool IsColumnFiltered(int column)
        {
            var aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(column);
            if (aoutoFilterColumnIndex < 0) return false;
            return _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex != -1;
        }

        /// <summary>
        /// With -1 the answer is FilterMode. For any other column, it reports whether some other
        /// column has an active filter; if the given column has no entry, every entry is checked.
        /// For example, with entries for columns 0 and 2 and only column 2 active, asking for 2
        /// gives false, asking for 0 gives true, and asking for 5 gives true.
        /// </summary>
        internal bool IsAnyFilterApplied(int columnIndex = -1)
        {
            int num;
            if (columnIndex == -1)
            {
                return this.FilterMode;
            }
            var aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(columnIndex);
            if (aoutoFilterColumnIndex < 0)
            {
                num = _filterColumnsLength;
                if (num != 0)
                {
                    int i = 0;
                    while (true)
                    {
                        if (_filterColumns[i].ActiveFilterIndex != -1)
                        {
                            return true;
                        }
                        int num2 = i + 1;
                        i = num2;
                        if (num2 >= num)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                num = _filterColumnsLength;
                if (num != 0)
                {
                    int i = 0;
                    while (true)
                    {
                        if ((aoutoFilterColumnIndex != i) && (_filterColumns[i].ActiveFilterIndex != -1))
                        {
                            return true;
                        }
                        int num2 = i + 1;
                        i = num2;
                        if (num2 >= num)
                        {
                            break;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the filtered-out row numbers in ascending order, taken from the combined result
        /// storage for -1 or from the column's own bitmap. It returns null when that bitmap is
        /// missing or empty, and the column bitmap is not rebuilt here.
        /// </summary>
        internal int[] GetFilterOutRows(int columnIndex)
        {
            int index;
            var filteredOutBitmap = columnIndex == -1 ? this.GetResultStorage() : this[columnIndex]._filteredOutBitmap;
            if (filteredOutBitmap == null || filteredOutBitmap.IsEmpty())
                return null;
            int lastDataIndex = filteredOutBitmap.LastDataIndex;
            // The array is sized by every set bit in the bitmap, and the loop fills it up to
            // LastDataIndex.
            int itemCount = filteredOutBitmap.GetItemCount(0, int.MaxValue);
            int[] rowIndexes = new int[itemCount];
            index = 0;
            for (int i = 0; i <= lastDataIndex; i++)
            {
                if (filteredOutBitmap.Get(i))
                {
                    rowIndexes[index++] = i;
                }
            }
            return rowIndexes;
        }
        /// <summary>
        /// Lists the view rows that remain visible when the active filters of every column except
        /// columnIndex are applied. For -1 it returns the worksheet-wide visible rows instead.
        /// </summary>
        internal int[] GetIntersectedFilteredInRows(int columnIndex = -1)
        {
            // This is read before the -1 check, so Worksheet must be available even in that case.
            var hidden = this.Worksheet.LayoutManager._rowAxis._axisHiddenBitmap;
            if (columnIndex == -1)
            {
                return this.GetFilterInRows();
            }
            // When there is no hidden-rows bitmap, or there is no filter mode and nothing is
            // hidden, there is nothing to exclude and the result is null.
            if (hidden == null || (this.FilterMode == false && hidden.IsEmpty()))
            {
                return null;
            }
            IndexBitmap unionFilterOutBitmap = null;
            // A range Row of -1 means whole columns, covering every worksheet row; otherwise the
            // first row is the header and is skipped. For example, Row 4 and Row2 10 give rows 5
            // to 10.
            int fromRowIndex = this._rangeRef.Row, toRowIndex = this._rangeRef.Row2;
            if (fromRowIndex == -1)
            {
                fromRowIndex = 0;
                toRowIndex = this.Worksheet.RowCount - 1;
            }
            else
            {
                fromRowIndex++;
            }

            // The filtered-out rows of each other active column are ORed together, and a missing
            // bitmap is rebuilt with Reapply first. If columnIndex is the only active column, the
            // union stays null and the result is null.
            if (this.IsAnyFilterApplied())
            {
                for (int columnFilterIndex = 0; columnFilterIndex < _filterColumnsLength; columnFilterIndex++)
                {
                    if (_filterColumns[columnFilterIndex].ActiveFilterIndex != -1 && _filterColumns[columnFilterIndex]._columnIndex != columnIndex)
                    {
                        if (unionFilterOutBitmap == null)
                            unionFilterOutBitmap = new IndexBitmap();
                        if (_filterColumns[columnFilterIndex]._filteredOutBitmap == null)
                            _filterColumns[columnFilterIndex].Reapply();
                        unionFilterOutBitmap.Or(_filterColumns[columnFilterIndex]._filteredOutBitmap, fromRowIndex, toRowIndex);
                    }
                }
            }
            else
            {
                // When no filter is active, the worksheet's hidden rows stand in as the excluded
                // set.
                unionFilterOutBitmap = new IndexBitmap();
                unionFilterOutBitmap.Or(hidden, fromRowIndex, toRowIndex);
            }

            return this.GetFilterInRows(unionFilterOutBitmap);
        }

        /// <summary>
        /// Returns, as boxed ints in an ArrayList, every data row that at least one active column
        /// filters out, rebuilding missing bitmaps with Reapply first. It returns null when no
        /// filter is applied.
        /// </summary>
        internal System.Collections.ArrayList GetCombineFilterOutBitmap()
        {
            IndexBitmap unionFilterOutBitmap = new IndexBitmap();
            int fromRowIndex = this._rangeRef.Row, toRowIndex = this._rangeRef.Row2;
            if (fromRowIndex == -1)
            {
                fromRowIndex = 0;
                toRowIndex = this.Worksheet.RowCount - 1;
            }
            else
            {
                fromRowIndex++;
            }
            if (this.IsAnyFilterApplied())
            {
                for (int columnFilterIndex = 0; columnFilterIndex < _filterColumnsLength; columnFilterIndex++)
                {
                    if (_filterColumns[columnFilterIndex].ActiveFilterIndex != -1)
                    {
                        if (_filterColumns[columnFilterIndex]._filteredOutBitmap == null)
                            _filterColumns[columnFilterIndex].Reapply();
                        unionFilterOutBitmap.Or(_filterColumns[columnFilterIndex]._filteredOutBitmap, fromRowIndex, toRowIndex);
                    }
                }
                System.Collections.ArrayList list = new System.Collections.ArrayList();
                for (int i = fromRowIndex; i <= toRowIndex; i++)
                {
                    if (unionFilterOutBitmap.Get(i))
                        list.Add(i);
                }
                return list;
            }
            return null;
        }
        /// <summary>
        /// Converts a bitmap of excluded rows into the view rows of the range's data rows that it
        /// does not exclude. It returns null for a null bitmap, or for an empty one when filter
        /// mode is off.
        /// </summary>
        private int[] GetFilterInRows(IndexBitmap filterOutBitmap)
        {
            if (filterOutBitmap == null || (this.FilterMode == false && filterOutBitmap.IsEmpty()))
            {
                return null;
            }
            // Here a negative Row means there is no header row and counting starts at row 0; a
            // negative Row2 means the last worksheet row.
            int fromRowIndex = this.Range.Row, toRowIndex = this.Range.Row2;
            bool filterIncludeFirstRow = true;
            var worksheet = this.Worksheet;
            if (fromRowIndex < 0)
            {
                filterIncludeFirstRow = false;
                fromRowIndex = 0;
            }
            if (toRowIndex < 0)
            {
                toRowIndex = worksheet.RowCount - 1;
            }
            // The length is the number of data rows minus the set bits: Row2 - Row with a header,
            // or Row2 + 1 without one. For example, range rows 4 to 10 with 2 rows excluded give
            // 10 - 4 - 2 = 4. Set bits are counted over the whole bitmap, so they must all lie
            // within the data rows.
            int[] rowIndexes = new int[(toRowIndex - (filterIncludeFirstRow ? fromRowIndex : (fromRowIndex - 1))) - filterOutBitmap.GetItemCount(0, int.MaxValue)];
            int num2 = 0;
            // When nothing is excluded, every data row is taken without testing the bitmap row by
            // row.
            if (filterOutBitmap.IsEmpty())
            {
                for (int i = (filterIncludeFirstRow ? (fromRowIndex + 1) : fromRowIndex); i <= toRowIndex; i++)
                {
                    // GetViewRowFromModelRow turns each model row into the row number used by the
                    // view.
                    rowIndexes[num2++] = worksheet.GetViewRowFromModelRow(i);
                }
                return rowIndexes;
            }
            for (int i = filterIncludeFirstRow ? (fromRowIndex + 1) : fromRowIndex; i <= toRowIndex; i++)
            {
                if (!filterOutBitmap.Get(i))
                {
                    rowIndexes[num2++] = worksheet.GetViewRowFromModelRow(i);
                }
            }
            return rowIndexes;
        }
        /// <summary>
        /// For a column, returns the view rows that its own active filter keeps, rebuilding its
        /// bitmap with Reapply if it is missing. It returns null when the column has no entry or no
        /// active filter. For -1 it returns the rows that are not hidden on the worksheet's row
        /// axis.
        /// </summary>
        internal int[] GetFilterInRows(int columnIndex = -1)
        {
            IndexBitmap filteredOutBitmap;
            if (columnIndex != -1)
            {
                var aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(columnIndex);
                if (aoutoFilterColumnIndex < 0 || _filterColumns[aoutoFilterColumnIndex].ActiveFilterIndex == -1)
                {
                    return null;
                }
                if (_filterColumns[aoutoFilterColumnIndex]._filteredOutBitmap == null)
                    _filterColumns[aoutoFilterColumnIndex].Reapply();

                filteredOutBitmap = _filterColumns[aoutoFilterColumnIndex]._filteredOutBitmap;
            }
            else
            {
                filteredOutBitmap = this.Worksheet.LayoutManager._rowAxis._axisHiddenBitmap;
            }
            return this.GetFilterInRows(filteredOutBitmap);
        }

        /// <summary>
        /// Only whole-column moves (fromRow -1) are handled; the sheet columns are made relative to
        /// the range's first column before MoveEntireColumns runs.
        /// </summary>
        internal virtual void MoveExtra(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount)
        {

            if (fromRow == -1)
            {
                this.MoveEntireColumns(fromColumn - this.Range.Column, toColumn - this.Range.Column, columnCount);
            }

        }

        /// <summary>
        /// Called for each filter of an entry that MoveEntireColumns adds back; it does nothing
        /// here, and a subclass can override it.
        /// </summary>
        internal virtual void AttachFilterToWorksheet(Filter filter)
        {

        }
        /// <summary>
        /// Moves filter entries and sort fields from count columns starting at column to count
        /// columns starting at toColumn, all range-relative, and only when the range spans whole
        /// columns (Row -1). Entries already at the destination that are not part of the source are
        /// dropped. The source entries are then removed and added back under their new columns, and
        /// finally the range is resized to run from the first entry to the last.
        /// </summary>
        private void MoveEntireColumns(int column, int toColumn, int count)
        {

            if (this._rangeRef.Row == -1)
            {

                if (_filterColumnsLength > 0)
                {
                    for (int i = 0; i < _filterColumnsLength; i++)
                    {
                        if (_filterColumns[i]._columnIndex >= toColumn && _filterColumns[i]._columnIndex < toColumn + count)
                        {
                            // A destination entry outside the source would be overwritten, so it
                            // is cleared and removed; i-- revisits slot i, which now holds the
                            // next entry.
                            if (_filterColumns[i]._columnIndex < column || _filterColumns[i]._columnIndex >= column + count)
                            {
                                int length = _filterColumnsLength;
                                _filterColumns[i]._extendData = null;
                                this.Clear(_filterColumns[i]._columnIndex, true, true, false);

                                // RemoveFilter is called only when Clear left the entry count
                                // unchanged, that is, when Clear did not already remove the entry.
                                if (length == _filterColumnsLength)
                                {
                                    RemoveFilter(i, _filterColumns[i]._columnIndex, -1, true);
                                }
                                i--;
                            }
                        }

                    }
                    // The column indices are copied first because removing and re-adding entries
                    // changes the slots; each one is then looked up again through
                    // BinarySearchAutoFilterColumn.
                    int[] colIndexes = new int[_filterColumnsLength];
                    for (int i = 0; i < _filterColumnsLength; i++)
                    {
                        colIndexes[i] = _filterColumns[i]._columnIndex;
                    }
                    System.Collections.Generic.List<AutoFilterColumn> list = new System.Collections.Generic.List<AutoFilterColumn>();
                    for (int i = 0, count1 = _filterColumnsLength; i < count1; i++)
                    {
                        if (colIndexes[i] >= column && colIndexes[i] < column + count)
                        {
                            var aoutoFilterColumnIndex = this.BinarySearchAutoFilterColumn(colIndexes[i]);
                            if (aoutoFilterColumnIndex >= 0)
                            {
                                AutoFilterColumn autoFilterColumn = _filterColumns[aoutoFilterColumnIndex];
                                _filterColumns[aoutoFilterColumnIndex]._extendData = null;
                                RemoveFilter(aoutoFilterColumnIndex, _filterColumns[aoutoFilterColumnIndex]._columnIndex, -1, true);

                                // The new column keeps its offset within the moved block. For
                                // example, moving 2 columns from 2 to 5 turns columns 2 and 3 into
                                // 5 and 6.
                                autoFilterColumn._columnIndex = toColumn + autoFilterColumn._columnIndex - column;
                                list.Add(autoFilterColumn);
                            }
                        }
                    }

                    // Entries are added back only after every source entry is gone, so a moved
                    // entry cannot collide with a source entry that is still in place; each filter
                    // added back is passed to AttachFilterToWorksheet.
                    for (int i = 0; i < list.Count; i++)
                    {
                        AutoFilterColumn column1 = list[i];
                        AddAutoFilterColumn(ref column1);

                        for (int j = 0; j < column1.FilterCount; j++)
                        {

                            AttachFilterToWorksheet(column1[j]);
                        }
                    }
                }
                // Sort fields get the same treatment: fields at the destination that are outside
                // the source are deleted, and source fields are deleted and added back with
                // shifted indices.
                var sort = _sort;
                if (sort != null)
                {
                    for (int x = 0; x < sort.Count; x++)
                    {
                        if (sort._fields[x]._index >= toColumn && sort._fields[x]._index < toColumn + count)
                        {
                            if (sort._fields[x]._index < column || sort._fields[x]._index >= column + count)
                            {
                                sort._fields[x].Delete();

                                // x-- keeps the loop on slot x once Delete has taken the field
                                // out.
                                x--;
                            }
                        }
                    }
                    int[] colIndexes = new int[sort.Count];
                    for (int x = 0; x < sort.Count; x++)
                    {
                        colIndexes[x] = sort._fields[x]._index;
                    }
                    System.Collections.Generic.List<SortField> list = new System.Collections.Generic.List<SortField>();
                    for (int x = 0; x < sort.Count; x++)
                    {
                        int relativeIndex = sort._fields[x]._index;
                        if (relativeIndex >= column && relativeIndex < column + count)
                        {
                            // The field is its own condition: its fill, font colour or icon
                            // (SortOnValue) stays with it after Delete, to rebuild it.
                            SortField sortCondition = sort._fields[x];
                            sortCondition.Delete();

                            x--;
                            sortCondition._index = toColumn + sortCondition._index - column;
                            list.Add(sortCondition);
                        }
                    }

                    for (int i = 0; i < list.Count; i++)
                    {
                        SortField sortCondition = list[i];
                        // Fill, font-colour and icon fields are added back with their saved
                        // _sortOnValue, and value fields without one; every field added back uses
                        // SortDataOption.Normal.
                        switch (sortCondition._sortOn)
                        {
                            case SortOn.SortOnFill:
                            case SortOn.SortOnFontColor:
                            case SortOn.SortOnIcon:
                                sort.AddField(sortCondition._index, sortCondition._order, SortDataOption.Normal, sortCondition._sortOn)._sortOnValue = sortCondition._sortOnValue;
                                break;
                            case SortOn.SortOnValues:
                                sort.AddField(sortCondition._index, sortCondition._order, SortDataOption.Normal);
                                break;
                        }
                    }
                }
                // The range is rebuilt from the first and last entry. For example, range columns 3
                // to 6 with entries at relative columns 0 and 5 becomes columns 3 to 8. The action
                // manager's registration is removed for the old range and added for the new one,
                // so it follows the new columns.
                if (_filterColumnsLength > 0)
                {
                    int col1 = _rangeRef.Column;
                    int col2 = _rangeRef.Column2;
                    int reCol1 = _filterColumns[0]._columnIndex + col1;
                    int reCol2 = _filterColumns[_filterColumnsLength - 1]._columnIndex + col1;
                    if (col1 != reCol1 || col2 != reCol2)
                    {
                        var worksheet = this.Container.Worksheet;
                        var preRange = this._rangeRef;
                        worksheet.RefineAccessibleRangeReference(ref preRange);
                        worksheet._actionManager.RemoveRange(preRange.Row, preRange.Column, preRange.Row2, preRange.Column2, ActionObserverType.AutoFilter);
                        this.Range = new Reference(_rangeRef.Row, reCol1, _rangeRef.Row2, reCol2);
                        var currentRange = this.Range;
                        worksheet.RefineAccessibleRangeReference(ref currentRange);
                        worksheet._actionManager.AddRange(ref currentRange, new ActionNode(this));
                    }
                    // Row filtering on the worksheet is recomputed unless IsManual is set.
                    if (!IsManual)
                        ((SpreadWorksheet)(object)this.Container.Worksheet).InvalidateRowFilter(false, true);
                }
            }
        }

        /// <summary>
        /// This is getter-only and virtual, so it stays false unless a subclass overrides it.
        /// </summary>
        internal virtual bool IsManual { get; }

        internal bool ResizeColumn(int column, int column2)
        {
            return this.Resize(column, column2);
        }

        internal AutoFilterColumn GetDirectAutoFilterByIndex(int index)
        {
            return _filterColumns[index];
        }

        internal int BinarySeachAutoFilterColumnInternal(int columnIndex)
        {
            return this.BinarySearchAutoFilterColumn(columnIndex);
        }

        /// <summary>
        /// Rebuilds each entry's filtered-out bitmap from a list of kept rows. filterInRows[i] is
        /// an int[] for slot i, so the list needs at least _filterColumnsLength items, and a null
        /// item leaves that entry's bitmap as it is. For example, data rows 1 to 5 with kept rows
        /// {2, 4} give filtered-out rows 1, 3 and 5.
        /// </summary>
        internal void SetFilterInRows(System.Collections.ArrayList filterInRows)
        {
            var worksheet = this.Container.Worksheet;
            int fromRowIndex = this._rangeRef.Row, toRowIndex = this._rangeRef.Row2;
            if (fromRowIndex != -1)
            {
                fromRowIndex++;
            }
            else
            {
                fromRowIndex = 0;
                toRowIndex = this.Worksheet.RowCount - 1;
            }

            for (int i = 0; i < _filterColumnsLength; i++)
            {
                var row = (int[])filterInRows[i];
                if (row != null)
                {
                    IndexBitmap filterOut = new IndexBitmap();
                    // When the last row is negative, the new bitmap stays empty.
                    if (toRowIndex > -1)
                    {
                        filterOut.Fill(fromRowIndex, toRowIndex);
                        for (int j = 0; j < row.Length; j++)
                        {
                            filterOut.Clear(row[j]);
                        }
                    }
                    _filterColumns[i]._filteredOutBitmap = filterOut;
                }
            }
        }

        /// <summary>
        /// Recomputes, through Reapply, the filtered-out bitmap of every entry that has an active
        /// filter.
        /// </summary>
        internal void GenerateAutoFilterColumnHiddenData()
        {
            for (int columnFilterIndex = 0; columnFilterIndex < _filterColumnsLength; columnFilterIndex++)
            {
                if (_filterColumns[columnFilterIndex].ActiveFilterIndex != -1)
                {
                    _filterColumns[columnFilterIndex].Reapply();
                }
            }
        }

        internal override IntervalBitmap ProcessUnFilterRows(IntervalBitmap hiddenStorage, bool resuable, out bool modified)
        {
            return base.ProcessUnFilterRows(hiddenStorage, resuable, out modified);
        }

        /// <summary>
        /// Returns true only for the range's first row within its columns; with a whole-column
        /// range (Row -1), only row -1 matches.
        /// </summary>
        internal bool IsSheetRangeHeaderRowFilter(int row, int column)
        {
            if (row == Range.Row && Range.Column <= column && column <= Range.Column2)
                return true;
            else
                return false;
        }
        internal void CopyToInternal(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            this.CopyTo(autoFilter);
        }
        internal override void CopyTo(GrapeCity.Spreadsheet.AutoFilter autoFilter)
        {
            base.CopyTo(autoFilter);
        }
    }
}
