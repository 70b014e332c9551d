/*
 * Filtering state for a worksheet range, or for whole columns when the range's Row is -1, where
 * the range's first row is a header and data rows run from Row + 1 to Row2. Each filtered column
 * keeps its own list of filters, an active filter index and a filtered-out row bitmap. These
 * bitmaps are ORed into one shared hidden-row bitmap that the worksheet's row axis may use
 * directly. Column entries sit in an array sorted by _columnIndex and are located by
 * BinarySearchAutoFilterColumn, so every insert, removal and shift keeps that order. Apply, clear,
 * import and row or column edits each end by rebuilding the hidden bitmap, marking row layout
 * dirty and notifying the container and worksheet.
 */
using System;
using System.ComponentModel;
using System.Xml;

using GrapeCity.CalcEngine;
using GrapeCity.Common;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents an element of the worksheet which provides the ability to perform filtering on data.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AutoFilter : ISortOwner, IAutoFilter, IFilters
    {
        /// <summary>
        /// Per-cell style summary filled by GetCompositeFilterDataInternal, which assigns Fill,
        /// FillId, FontColor and Formatter; the other fields are carried for callers to use.
        /// </summary>
        internal struct FilterDataEntry
        {
            public Fill Fill;
            /// <summary>
            /// Fill id resolved from the cell or row style; 0 when no fill applies in flattened
            /// style mode.
            /// </summary>
            internal int FillId;
            public Color FontColor;
            public IFormatter Formatter;
            public CfIcon Icon;
            public Workbook Workbook;
            public ColorManager ColorManager;
            public Color NormalFontColor;
        }

        /// <summary>
        /// Filter area. A Row of -1 means whole columns, with data taken down to the last worksheet
        /// row; otherwise Row is the header row and is never filtered.
        /// </summary>
        internal Reference _rangeRef;
        /// <summary>
        /// Owner of this filter; the worksheet, notifications and removal of the filter all go
        /// through it.
        /// </summary>
        internal IAutoFilterOwner _container;
        /// <summary>
        /// Set only when the container and its worksheet already exist at construction, and stays
        /// null otherwise.
        /// </summary>
        internal WorkbookSet _workbookSet;
        /// <summary>
        /// Capacity-sized storage: only the first _filterColumnsLength slots are live, sorted
        /// ascending by _columnIndex, and the remaining slots hold empty or cleared entries.
        /// </summary>
        internal AutoFilterColumn[] _filterColumns;
        internal int _filterColumnsLength;
        /// <summary>
        /// Union of every column's filtered-out rows. It can be the very instance the row axis uses
        /// as its hidden bitmap, which is why callers test ReferenceEquals before calling
        /// UpdateRowAxisData.
        /// </summary>
        internal IndexBitmap _hiddenStorage;
        /// <summary>
        /// Backing field for AutoUpdate; defaults to true, so edits in a filtered column re-run
        /// ApplyFilter through AutoUpdateFilter.
        /// </summary>
        private bool _isSortAutoUpdated = true;
        /// <summary>
        /// Created lazily by the Sort getter, or when a sort-state record is read during Biff12
        /// import.
        /// </summary>
        internal Sort _sort;
        public IAutoFilterOwner Container => _container;

        /// <summary>
        /// Takes a column's _columnIndex value and returns that column's filtered-out rows from the
        /// first data row, or null when the column has no entry or no computed bitmap.
        /// </summary>
        int[] IAutoFilter.GetFilteredOutRows(int column)
        {
            //PublicAPIAnalyzer:AllowInPublicAPI
            column = BinarySearchAutoFilterColumn(column);
            if (column >= 0)
            {
                var storage = _filterColumns[column];
				var filteredOutBitmap = storage._filteredOutBitmap;
				if (filteredOutBitmap != null)
                {
                    // Reads from Row + 1 across Row2 - Row rows, which is exactly the data rows
                    // below the header; for a range on rows 2..10 it reads 8 rows starting at row
                    // 3.
                    return filteredOutBitmap.ToArray(_rangeRef.Row + 1, _rangeRef.Row2 - _rangeRef.Row);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the range reference, then walks records until BrtEndAFilter. Each filter-column
        /// block reads a column number and a flags word, then adds every filter record it finds
        /// through AddFilterInternal with all flags false, so import only stores filters and never
        /// recomputes visibility.
        /// </summary>
        internal void ImportBiff12(
            ImportContext context,
            Biff12RecordVisitor record)
        {
            _rangeRef.ImportBiff12(record);
            for (; record.MoveNextRecord();)
            {
                switch (record.Type)
                {
                    case RecordType.BrtEndAFilter:
                        {
                            return;
                        }
                    case RecordType.BrtBeginFilterColumn:
                        {
                            // Stays -1 when the block holds no filter record; in that case the
                            // flags are discarded and no column entry is created.
                            int columnIndex = -1;
                            var column = record.ReadInt32();
                            var flags = record.ReadUInt16();
                            var columnEnded = false;
                            // The inner loop ends at BrtEndFilterColumn or when the record stream
                            // runs out.
                            while (!columnEnded && record.MoveNextRecord())
                            {
                                switch (record.Type)
                                {
                                    case RecordType.BrtEndFilterColumn:
                                        columnEnded = true;
                                        break;
                                    case RecordType.BrtDynamicFilter:
                                        {
                                            DynamicFilter dynamicFilter = new DynamicFilter();
                                            dynamicFilter.ImportBiff12(record);
                                            // With removeActiveFilter false the search finds or
                                            // creates the entry and the filter is just appended,
                                            // so several records in one block give a column
                                            // several filters.
                                            columnIndex = AddFilterInternal(column, dynamicFilter, false, false, false, false);
                                            break;
                                        }
                                    case RecordType.BrtTop10Filter:
                                        {
                                            Top10Filter top10Filter = new Top10Filter();
                                            top10Filter.ImportBiff12(record);
                                            columnIndex = AddFilterInternal(column, top10Filter, false, false, false, false);
                                            break;
                                        }
                                    case RecordType.BrtColorFilter:
                                        {
                                            ColorFilter colorFilter = new ColorFilter();
                                            colorFilter.ImportBiff12(context, record);
                                            columnIndex = AddFilterInternal(column, colorFilter, false, false, false, false);
                                            break;
                                        }
                                    case RecordType.BrtIconFilter:
                                        {
                                            IconFilter iconFilter = new IconFilter();
                                            iconFilter.ImportBiff12(record);
                                            columnIndex = AddFilterInternal(column, iconFilter, false, false, false, false);
                                            break;
                                        }
                                    case RecordType.BrtBeginCustomFilters:
                                        {
                                            CustomFilter customFilter = new CustomFilter();
                                            customFilter.ImportBiff12(record);
                                            columnIndex = AddFilterInternal(column, customFilter, false, false, false, false);
                                            break;
                                        }
                                    case RecordType.BrtBeginFilters:
                                        {
                                            MultiValuesFilter filter = new MultiValuesFilter();
                                            filter.ImportBiff12(record);
                                            columnIndex = AddFilterInternal(column, filter, false, false, false, false);
                                            break;
                                        }
                                    // Alternate-content block: the rich and version-14 filter
                                    // records inside it are added the same way, and the loop
                                    // consumes records up to BrtACEnd.
                                    case RecordType.BrtACBegin:
                                        {
                                            while (record.MoveNextRecord() && record.Type != RecordType.BrtACEnd)
                                            {
                                                switch (record.Type)
                                                {
                                                    case RecordType.BrtDynamicRichFilter:
                                                        {
                                                            DynamicFilter dynamicFilter = new DynamicFilter();
                                                            dynamicFilter.ImportBiff12(record);
                                                            columnIndex = AddFilterInternal(column, dynamicFilter, false, false, false, false);
                                                            break;
                                                        }
                                                    case RecordType.BrtTop10RichFilter:
                                                        {
                                                            Top10Filter top10Filter = new Top10Filter();
                                                            top10Filter.ImportBiff12(record);
                                                            columnIndex = AddFilterInternal(column, top10Filter, false, false, false, false);
                                                            break;
                                                        }
                                                    case RecordType.BrtBeginFilters:
                                                        {
                                                            MultiValuesFilter multiFilter = new MultiValuesFilter();
                                                            multiFilter.ImportBiff12(record);
                                                            columnIndex = AddFilterInternal(column, multiFilter, false, false, false, false);
                                                            break;
                                                        }
                                                    case RecordType.BrtBeginCustomFilters14:
                                                        {
                                                            CustomFilter customFilter = new CustomFilter();
                                                            customFilter.ImportBiff12(record);
                                                            columnIndex = AddFilterInternal(column, customFilter, false, false, false, false);
                                                            break;
                                                        }
                                                    case RecordType.BrtIconFilter14:
                                                        {
                                                            IconFilter iconFilter = new IconFilter();
                                                            iconFilter.ImportBiff12(record);
                                                            columnIndex = AddFilterInternal(column, iconFilter, false, false, false, false);
                                                            break;
                                                        }
                                                }
                                            }

                                            break;
                                        }
                                    // Future-record block: its contents are skipped up to
                                    // BrtFRTEnd so they are not mistaken for filter records.
                                    case RecordType.BrtFRTBegin:
                                        {
                                            while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
                                            {
                                            }
                                            break;
                                        }

                                    // Records that need no action here.
                                    case RecordType.BrtEndFilters:
                                    case RecordType.BrtFilter:
                                        {
                                            break;
                                        }
                                }
                            }

                            if (columnIndex != -1)
                            {
                                // Taken by ref so the flag and active-filter changes land in the
                                // stored array slot rather than in a copy.
                                ref var filterColumn = ref this._filterColumns[columnIndex];
                                // Flags bit 0 set hides the button, and bit 1 set clears
                                // ShowButton; for example flags 3 gives HiddenButton true and
                                // ShowButton false.
                                filterColumn.HiddenButton = (flags & 1) != 0;
                                filterColumn.ShowButton = (flags & 2) == 0;
                                if (filterColumn._filterLength != 0)
                                {
                                    // The first imported filter becomes the active one; nothing is
                                    // applied here, so hidden rows come from whatever the caller
                                    // rebuilds later.
                                    filterColumn.SetActiveFilter(0);
                                }
                            }

                            break;
                        }
                    // Future-record block at the filter level, skipped up to BrtFRTEnd.
                    case RecordType.BrtFRTBegin:
                        {
                            while (record.MoveNextRecord() && record.Type != RecordType.BrtFRTEnd)
                            {
                            }
                            break;
                        }
                    case RecordType.BrtBeginSortState:
                        {
                            // Replaces any existing sort with a fresh one from the workbook set's
                            // factory before reading the sort state.
                            _sort = _workbookSet._factory.GetSort(this);
                            _sort.ImportBiff12(context, record);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Starts with no column entries. The hidden bitmap is the caller's instance and is stored
        /// as a reference, so it is shared with the caller.
        /// </summary>
        internal AutoFilter(IAutoFilterOwner container, Reference range, IndexBitmap hiddenBitmap)
        {
            _container = container;
            if (container != null && container.Worksheet != null)
            {
                _workbookSet = container.Worksheet._workbookSet;
            }
            _rangeRef = range;
            // Shared empty array; the first insert goes through Array.Resize, so nothing is
            // written into this shared instance.
            _filterColumns = EmptyArray<AutoFilterColumn>.Instance;
            _hiddenStorage = hiddenBitmap;
        }

        /// <summary>
        /// Gets/Sets a value indicating Range of AutoFilter.
        /// </summary>
        public Reference Range
        {
            get { return _rangeRef; }
            // Reshapes the column entries to the new column bounds before _rangeRef changes, so
            // every computation below still sees the old bounds. This setter treats _columnIndex
            // as an offset from the range's first column, since it searches for columnOther -
            // start.
            internal set
            {
                if (_filterColumnsLength != 0)
                {
                    var column = this._rangeRef.Column;
                    var columnOther = value.Column;
                    var start = column;
                    int filterStart;
                    // Left edge moves right: entries before the new first column are dropped. A
                    // miss in the search gives the complement of the first slot at or after that
                    // offset.
                    if (column < columnOther)
                    {
                        filterStart = BinarySearchAutoFilterColumn(columnOther - start);
                        if (filterStart < 0)
                        {
                            filterStart = ~filterStart;
                        }
                    }
                    else
                    {
                        // Left edge stays or moves left, so no entry is dropped from the front.
                        filterStart = 0;
                    }

                    column = this._rangeRef.Column2;
                    columnOther = value.Column2;
                    int filterEnd;
                    // Right edge moves left: filterEnd becomes the first slot past the new last
                    // column. A hit is incremented so that its own entry is kept.
                    if (column > columnOther)
                    {
                        filterEnd = BinarySearchAutoFilterColumn(columnOther - start);
                        if (filterEnd < 0)
                        {
                            filterEnd = ~filterEnd;
                        }
                        else
                        {
                            filterEnd++;
                        }
                    }
                    else
                    {
                        // Right edge stays or grows, so every entry up to the current length is
                        // kept.
                        filterEnd = this._filterColumnsLength;
                    }

                    var isFilterMode = false;
                    // Worked example: range columns 2..8 with offsets {0,3,6}, new range 4..6.
                    // filterStart is the complement of the search for 2, which is 1. filterEnd is
                    // the complement of the search for 4, which is 2. Only offset 3 survives, and
                    // dif = -2 turns it into offset 1, which is still sheet column 5.
                    if (filterStart < filterEnd)
                    {
                        int newFilterLength = filterEnd - filterStart;
                        if (newFilterLength != this._filterColumnsLength)
                        {
                            // When the survivors fill at most half the old length, they move into
                            // a new smaller array; otherwise they are shifted down in place and
                            // the freed tail slots are cleared.
                            if (newFilterLength << 1 <= this._filterColumnsLength)
                            {
                                for (int i = 0; i < newFilterLength; i++)
                                {
                                    if (this._filterColumns[filterStart + i].ActiveFilterIndex != -1)
                                    {
                                        isFilterMode = true;
                                        break;
                                    }
                                }

                                var filterColumns = new AutoFilterColumn[newFilterLength];
                                Array.Copy(
                                    this._filterColumns,
                                    filterStart,
                                    filterColumns,
                                    0,
                                    newFilterLength);
                                this._filterColumns = filterColumns;
                            }
                            else
                            {
                                for (int i = newFilterLength; i < this._filterColumnsLength; i++)
                                {
                                    if (this._filterColumns[i].ActiveFilterIndex != -1)
                                    {
                                        isFilterMode = true;
                                        break;
                                    }
                                }

                                Array.Copy(this._filterColumns, filterStart, this._filterColumns, 0, newFilterLength);
                                Array.Clear(
                                    this._filterColumns, 
                                    newFilterLength,
                                    this._filterColumnsLength - newFilterLength);
                            }

                            this._filterColumnsLength = newFilterLength;
                            // Rebuilds hidden rows from the surviving entries' cached bitmaps; it
                            // uses the old row bounds because _rangeRef has not changed yet.
                            this.RecombineVisibility();
                        }
                        else
                        {
                            isFilterMode = false;
                        }

                        // Offsets are moved by the left-edge shift so that each kept entry still
                        // points at the same sheet column.
                        var dif = _rangeRef.Column - value.Column;
                        if (dif != 0)
                        {
                            for (int i = 0; i < this._filterColumnsLength; i++)
                            {
                                this._filterColumns[i]._columnIndex += dif;
                            }
                        }
                    }
                    else
                    {
                        // No entry survives: when any filter was active, the data rows are
                        // unhidden (the whole bitmap for a whole-column filter), and the entry
                        // array is reset to empty.
                        if (isFilterMode = this.FilterMode)
                        {
                            var row = this._rangeRef.Row;

                            if (row == -1)
                            {
                                this._hiddenStorage.Clear();
                            }
                            else
                            {
                                this._hiddenStorage.Clear(row + 1, this._rangeRef.Row2);
                            }
                        }

                        this._filterColumns = EmptyArray<AutoFilterColumn>.Instance;
                        this._filterColumnsLength = 0;
                    }


                    // When the range loses rows at the bottom, rows past the new end that are
                    // still hidden get unhidden in the shared storage and in each active column's
                    // cached bitmap.
                    var row2 = this._rangeRef.Row2;
                    if (row2 > value.Row2 && (isFilterMode || this.FilterMode))
                    {
                        if (!this._hiddenStorage.IsEmpty(value.Row2 + 1, row2))
                        {
                            m_Clear(value.Row2 + 1, row2);
                            isFilterMode = true;
                        }
                    }

					// Layout is marked dirty over the union of the old and new row spans so that
					// rows leaving the range are redrawn as well.
					if (isFilterMode)
					{
                        var start2 = Math.Min(this._rangeRef.Row, value.Row);
                        var end2 = Math.Max(value.Row2, row2);
						this._container.Worksheet._layoutManager._rowAxis.MarkLayoutHiddenBitmapDirty(start2, end2);
                        this._container.Worksheet.OnAutoFilterChanged(this, start2, end2);
                    }
                }

                // The sort's range follows the new filter range.
                if (_sort != null)
                {
                    _sort.MoveRange(value);
                }

                // Assigned last on purpose, because the code above compares old and new bounds.
                _rangeRef = value;
            }
        }

        /// <summary>
        /// Reads OpenXML child elements by the first letter of their local name: 'f' is a filter
        /// column, 's' a sort state and 'e' an extension that is skipped. The loop stops at the
        /// first node that is not an element.
        /// </summary>
        internal virtual void ImportExcel(XmlReader reader, IAutoFilterOwner filterContainer, ImportContext context)
        {
            if (!reader.IsEmptyElement)
            {
                while (reader.Read() && reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName[0])
                    {
                        case 'f':
                            var autoFilterColumn = new AutoFilterColumn(this);
                            OpenXmlHelper.ReadFilterColumn(reader, ref autoFilterColumn, context);
                            // Inserted through AddAutoFilterColumn so that sorted order holds
                            // whatever order the columns appear in the file.
                            this.AddAutoFilterColumn(ref autoFilterColumn);
                            break;
                        case 's':
                            OpenXmlHelper.ReadSortState(reader, context, this);
                            break;
                        case 'e':
                            OpenXmlHelper.IgnoreReadingElement(reader);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies this filter's column entries, filters, hidden rows and sort into another
        /// AutoFilter. The target's range is expected to be set already, because the hidden-row
        /// copy uses it.
        /// </summary>
        internal virtual void CopyTo(AutoFilter autoFilter)
        {
            autoFilter.AutoUpdate = AutoUpdate;
            for (int i = 0; i < this._filterColumnsLength; i++)
            {
                var element = this._filterColumns[i];
                var copyElement = new AutoFilterColumn(autoFilter);

                copyElement._columnIndex = element.ColumnIndex;
                // Extension data is cloned when it implements ICloneable; otherwise the same
                // object is shared by both filters.
                copyElement._extendData =
                    element._extendData == null
                        ? null
                        : element._extendData is ICloneable clone
                            ? clone.Clone()
                            : element._extendData;

                copyElement.ActiveFilterIndex = element.ActiveFilterIndex;
                copyElement.HiddenButton = element.HiddenButton;
                copyElement.ShowButton = element.ShowButton;

				// A null bitmap stays null, while the shared EmptyInternal marker is not cloned
				// and the copy keeps its own initial bitmap value.
				if (element._filteredOutBitmap == null)
				{
					copyElement._filteredOutBitmap = null;
				}
				else if (element._filteredOutBitmap != IndexBitmap.EmptyInternal)
				{
					copyElement._filteredOutBitmap = element._filteredOutBitmap.Clone();
				}

                // The entry is added before its filters because AddFilter finds it by column
                // index.
                autoFilter.AddAutoFilterColumn(ref copyElement);

                for (var j = 0; j < element._filterLength; j++)
                {
                    // Cloned filters are appended with every flag false, so the active index
                    // copied above is kept and no visibility is recomputed.
                    autoFilter.AddFilter(copyElement._columnIndex, element._filters[j].Clone(), false, false, false, false);
                }
            }

			// Hidden rows are copied only when there is no worksheet or the layout manager does
			// not keep a unique visibility storage.
			if (this._hiddenStorage != null)
			{
				if (_container == null || _container.Worksheet == null ||
				    !_container.Worksheet.LayoutManager.IsUniqueVisibilityStorage())
				{
					if (autoFilter.Range.Row != -1)
					{
						// Copies Row2 - Row + 1 rows, from the header through the last data row,
						// aligning the source range start with the target range start.
						IndexBitmap.Copy(this._hiddenStorage, Range.Row, autoFilter._hiddenStorage,
							autoFilter.Range.Row, Range.Row2 - Range.Row + 1);
					}
					else
					{
						// A whole-column filter copies the entire bitmap.
						this._hiddenStorage.CopyTo(autoFilter._hiddenStorage);
					}
				}
			}

            if (this._sort != null)
            {
                // The target's Sort getter creates its sort on demand, so this always has a
                // destination.
                this._sort.CopyTo(autoFilter.Sort);
            }
        }

        /// <summary>
        /// Unhides rows start..end both in the combined storage and in every active column's cached
        /// bitmap, so a later recombine does not hide them again.
        /// </summary>
        private void m_Clear(int start, int end)
        {
            this._hiddenStorage.Clear(start, end);
            for (int i = 0; i < this._filterColumnsLength; i++)
            {
                if (this._filterColumns[i].ActiveFilterIndex != -1)
                {
                    var bitmap = this._filterColumns[i].GetCachedFilteredOutBitmap();
                    if (bitmap != null)
                    {
                        bitmap.Clear(start, end);
						if (bitmap.IsEmpty())
						{
							// A cached bitmap left empty is swapped for the shared EmptyInternal
							// instance instead of staying as an empty private bitmap.
							this._filterColumns[i]._filteredOutBitmap = IndexBitmap.EmptyInternal;
						}
                    }
                }
            }
        }


        /// <summary>
        /// Base filters hide rows; the method is virtual so derived owners can answer differently.
        /// </summary>
        internal virtual bool IsHiddenRowFilter()
        {
            return true;
        }

        internal bool IsFilteredOut(int row)
        {
            return this._hiddenStorage.Get(row);
        }

        // Indicates whether the source data is filtered/unfiltered.
        /// <summary>
        /// Gets a boolean value indicating whether AutoFilter is in FilterMode or not.
        /// </summary>
        public bool FilterMode
        {
            // True as soon as any live entry has an active filter index other than -1; false when
            // there are no entries.
            get
            {
                int length;
                if ((length = this._filterColumnsLength) != 0)
                {
                    var columns = this._filterColumns;
                    var i = 0;
                    do
                    {
                        if (columns[i].ActiveFilterIndex != -1)
                        {
                            return true;
                        }
                        else
                        {
                            i++;
                        }
                    } while (i < length);
                }

                return false;
            }
        }

        /// <summary>
        /// Gets/Sets a boolean value indicating whether to automatically update the data as per the changes made in the applied filters or not.
        /// </summary>
        public bool AutoUpdate
        {
            get { return _isSortAutoUpdated; }
            set { _isSortAutoUpdated = value; }
        }

        /// <summary>
        /// Inserts an entry in sorted position and grows capacity by doubling, starting from 1. For
        /// example, indexes {1,4} plus 2 gives the search result ~1, so 4 moves to slot 2 and the
        /// new entry lands in slot 1.
        /// </summary>
        internal void AddAutoFilterColumn(ref AutoFilterColumn autoFilterColumn)
        {
            if (_filterColumnsLength == _filterColumns.Length)
            {
                Array.Resize(ref _filterColumns, Math.Max(1, (_filterColumnsLength << 1)));
            }

            if (_filterColumnsLength == 0)
            {
                _filterColumns[0] = autoFilterColumn;
                _filterColumnsLength = 1;
            }
            else
            {
                // Fast path: when the new index is larger than the last one, the entry is appended
                // without any search.
                if (_filterColumns[_filterColumnsLength - 1]._columnIndex < autoFilterColumn._columnIndex)
                {
                    _filterColumns[_filterColumnsLength++] = autoFilterColumn;
                }
                else
                {
                    var position = ~BinarySearchAutoFilterColumn(autoFilterColumn._columnIndex);
                    Array.Copy(_filterColumns, position, _filterColumns, position + 1, _filterColumnsLength - position);
                    _filterColumns[position] = autoFilterColumn;
                    _filterColumnsLength++;
                }
            }
        }

        /// <summary>
        /// Storage that receives filter results; RemoveRows compares it with the row axis's hidden
        /// bitmap to decide who shifts the rows.
        /// </summary>
        internal virtual IndexBitmap GetResultStorage()
        {
            return _hiddenStorage;
        }

        /// <summary>
        /// Adds new Filter on a particular column.
        /// </summary>
        /// <param name="column">Column on which the Filter has to be applied.</param>
        /// <param name="filter">Filter that has to be applied on the supplied column.</param>
        /// <param name="applyIfFirst">Indicates whether the filter applied on current column should be applied as active or not.</param>
        /// <param name="removeActiveFilter">Indicates whether to remove existing active filter.</param>
        /// <param name="replaceActiveFilter">Indicates whether to remove existing active filter and reset it to a new active filter</param>
        /// <param name="fireEvent">Indicates whether to fire filter change event or not.</param>
        public void AddFilter(
            int column,
            Filter filter,
            bool applyIfFirst = true,
            bool removeActiveFilter = true,
            bool replaceActiveFilter = false,
            bool fireEvent = false)
        {
            // Forwards to AddFilterInternal and discards the slot index it returns.
            this.AddFilterInternal(column, filter, applyIfFirst, removeActiveFilter, replaceActiveFilter, fireEvent);
        }

        /// <summary>
        /// Adds a filter to a column's list, creating the entry when needed, and returns the
        /// entry's slot. removeActiveFilter and replaceActiveFilter decide what happens to a
        /// current active filter, and applyIfFirst makes a sole filter active and recomputes
        /// visibility.
        /// </summary>
        internal int AddFilterInternal(
            int column,
            Filter filter,
            bool applyIfFirst = true,
            bool removeActiveFilter = true,
            bool replaceActiveFilter = false,
            bool fireEvent = false)
        {
            bool cleared = false;
            bool containsFilteredOut = false;
            bool clearColumn = false;
            // The filter is bound to the container before any lookup or removal.
            filter.Initialize(this._container);
            int columnIndex;

            // Loops because RemoveFilter can delete the whole entry when its only filter goes, so
            // the column must be searched again and perhaps recreated.
            for (;;)
            {
                if ((columnIndex = this.BinarySearchAutoFilterColumn(column)) < 0)
                {
                    // A new entry hides nothing; a value recorded before the removal on an earlier
                    // pass is kept so that previously hidden rows still trigger a refresh.
                    if (!cleared) containsFilteredOut = false;
                    this.m_AddAutoFilterColumn(columnIndex = ~columnIndex);
                    this._filterColumns[columnIndex]._columnIndex = column;
                    this._filterColumns[columnIndex]._autoFilter = this;
                    break;
                }

                // Recorded only on the first pass, before any removal, whether this column was
                // already hiding rows.
                if (!cleared) containsFilteredOut = this._filterColumns[columnIndex].ContainsFilteredOut();
                var filterIndex = _filterColumns[columnIndex].ActiveFilterIndex;

                // Stops when the caller keeps existing filters or the column has no active filter;
                // the new filter is then appended.
                if (!removeActiveFilter || filterIndex == -1)
                {
                    break;
                }

                // The active filter is the column's only one: it is removed without notifying, and
                // the loop re-searches the column.
                if (applyIfFirst && _filterColumns[columnIndex]._filterLength == 1)
                {
                    RemoveFilter(columnIndex, column, filterIndex, false);
                    cleared = true;
                }
                else
                {
                    // Several filters and no replace request: the whole column is cleared after
                    // the loop.
                    if (!replaceActiveFilter)
                    {
                        clearColumn = true;
                        break;
                    }

                    // Replace request: only the active filter is removed, and the loop runs again.
                    RemoveFilter(columnIndex, column, filterIndex, false);
                }
            }

            if (clearColumn)
            {
                this.m_ClearFiltersForColumn(columnIndex, true, fireEvent, false);
            }

            this._filterColumns[columnIndex].AddFilter(filter);
            // Visibility is recomputed only when the new filter is the column's sole filter and
            // applyIfFirst is set.
            if (applyIfFirst && this._filterColumns[columnIndex]._filterLength == 1)
            {
                this._filterColumns[columnIndex].SetActiveFilter(0);
                // Reapply evaluates the new active filter and returns the rows it hides.
                var applyResult = this._filterColumns[columnIndex].Reapply();
                
                GetFilteringRows(out var start, out var end);

                // A refresh is needed when the column used to hide rows, when the new filter hides
                // rows, or when any data row is already hidden.
                if (containsFilteredOut || !applyResult.IsEmpty() || _hiddenStorage.GetItemCount(start, end) > 0)
                {
                    if (cleared)
                    {
                        // After a removal the other columns may hide different rows, so all
                        // filters are re-run except this slot, whose result was just computed.
                        this.ApplyFilter(columnIndex, fireEvent);
                    }
                    else
                    {
                        // No removal happened, so rows are recombined from cached bitmaps without
                        // re-running the other columns.
                        RecombineVisibility();
                        this.ProcessVisibilityStorage(-1, this._hiddenStorage);
                        var ws = this._container.Worksheet;
                        var rowAxis = ws._layoutManager._rowAxis;
                        rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
                        // The row axis data is refreshed only when the axis shares the hidden
                        // bitmap.
                        if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);
						this._container.OnAutoFilterChanged(column, start, end);

                        ws.NotifyRowVisibilityChange(start, end, true, fireEvent);
                    }
                }
                else if (_workbookSet._isUIManagerAttached)
                {
                    // Nothing changed visibility, so only the cell at the first data row and this
                    // column is repainted.
                    _workbookSet._uiManager.Invalidate(
                        this.Worksheet,
                        start,
                        column,
                        start,
                        column,
                        ActionCategory.AutoFilter,
                        null);
                }
            }
            else if (replaceActiveFilter) 
            {
                // With a replace request, the filter just appended becomes active without being
                // applied.
                this._filterColumns[columnIndex].SetActiveFilter(this._filterColumns[columnIndex]._filterLength - 1);
            }

            // Slot index in _filterColumns, which Biff12 import uses to set the button flags.
            return columnIndex;
        }

        /// <summary>
        /// Adjusts the range, column bitmaps and hidden storage for deleted rows. It returns true
        /// when the deletion covers the header row, in which case the filter's range, entries and
        /// sort are reset.
        /// </summary>
        internal bool RemoveRows(int row, int count)
        {
            // The number of rows to drop from bitmaps; it shrinks when the deletion runs past the
            // range end.
            var filteringRemove = count;

            if (_rangeRef.Row != -1)
            {
                if (row <= _rangeRef.Row)
                {
                    // The deleted block starts at or above the header and reaches it.
                    if (row + count > _rangeRef.Row)
                    {
                        // When the row axis owns this bitmap, rows below the deletion are unhidden
                        // here. Otherwise the range's rows are removed from the bitmap.
                        if (GetResultStorage() == this._container.Worksheet.LayoutManager._rowAxis._axisHiddenBitmap)
                        {
                            var rowMax = this._rangeRef.Row2;
                            if (row + count <= rowMax)
                            {
                                this._hiddenStorage.Clear(row, rowMax - count);
                            }
                        }
                        else
                        {
                            this._hiddenStorage.Remove(_rangeRef.Row, _rangeRef.RowCount);
                        }

						// Range reset to default, entries dropped and sort removed; the caller
						// learns this from the true return.
						_rangeRef = default;
						_filterColumnsLength = 0;
						_sort = null;

                        return true;
                    }

                    // The deletion lies entirely above the header, so the whole range moves up.
                    _rangeRef.Offset(-count, 0);
                }
                else if (_rangeRef.Row2 >= row)
                {
                    // The deleted block ends within the range, so Row2 moves up by the full count.
                    if (_rangeRef.Row2 >= row + count - 1)
                    {
                        _rangeRef = new Reference(
                            _rangeRef.Row,
                            _rangeRef.Column,
                            _rangeRef.Row2 - count,
                            _rangeRef.Column2);
                    }
                    else
                    {
                        // The block runs past Row2, so only the rows inside the range count. For a
                        // range on rows 5..20 and a deletion of 7 rows from row 18, 3 rows are
                        // removed and Row2 becomes 17.
                        filteringRemove = _rangeRef.Row2 - row + 1;
                        _rangeRef = new Reference(
                            _rangeRef.Row,
                            _rangeRef.Column,
                            row - 1,
                            _rangeRef.Column2);
                    }
                }
            }

            // Runs also for whole-column filters and for deletions below the range; each active
            // column's bitmap drops the rows.
            for (int i = 0; i < _filterColumnsLength; i++)
            {
                if (_filterColumns[i].ActiveFilterIndex != -1)
                {
                    this._filterColumns[i]._filteredOutBitmap?.Remove(row, filteringRemove);
                }
            }

            // When the row axis does not share this storage, the storage is shifted here.
            if (GetResultStorage() != this._container.Worksheet.LayoutManager._rowAxis._axisHiddenBitmap)
            {
                _hiddenStorage.Remove(row, filteringRemove);
            }

            return false;
        }

        /// <summary>
        /// Sets the specified filter on the specified column.
        /// </summary>
        /// <param name="column">Column on which the filter has to be set.</param>
        /// <param name="filter">Filter to be set on the supplied column.</param>
        /// <param name="apply">Indicates whether to apply this filter on that column or not.</param>
        /// <returns></returns>
        public bool SetActiveFilter(int column, Filter filter, bool apply = true)
        {
            // Makes a given filter the column's active one, or deactivates the column when filter
            // is null. It returns false only when the filter is not in that column's list.
            int columnIndex;
            if ((columnIndex = this.BinarySearchAutoFilterColumn(column)) < 0)
            {
                // Column has no entry: a non-null filter is added with apply used as applyIfFirst;
                // a null filter changes nothing. Both cases return true.
                if (filter != null) 
                    this.AddFilter(column, filter, apply);
                return true;
            }

            if (filter == null) /*remove active filter:*/
            {
                // Deactivation re-runs all filters only when a filter was actually active and
                // apply is set.
                if (_filterColumns[columnIndex].ActiveFilterIndex != -1)
                {
                    _filterColumns[columnIndex].SetActiveFilter(-1);
                    if (apply) this.ApplyFilter();
                }

                return true;
            }

            // Matched by reference among the live filters of the column.
            var position = Array.IndexOf(_filterColumns[columnIndex]._filters, filter, 0, _filterColumns[columnIndex]._filterLength);
            if (position >= 0)
            {
                _filterColumns[columnIndex].SetActiveFilter(position);
                if (apply) this.ApplyFilter();
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Inserts an empty entry at a slot and grows capacity to at least 4 by doubling. The
        /// caller must set _columnIndex and _autoFilter afterwards, or the entry breaks the sorted
        /// order.
        /// </summary>
        private void m_AddAutoFilterColumn(int columnIndex)
        {
            if (_filterColumnsLength == _filterColumns.Length)
            {
                Array.Resize(ref _filterColumns, Math.Max(4, (_filterColumnsLength << 1)));
            }

            if (columnIndex < _filterColumnsLength)
            {
                // Shifts later entries right by one to open the slot.
                Array.Copy(_filterColumns, columnIndex, _filterColumns, columnIndex + 1, _filterColumnsLength - columnIndex);
            }

            _filterColumns[columnIndex] = AutoFilterColumn.Empty;
            _filterColumnsLength++;
        }

        /// <summary>
        /// Adjusts the range and bitmaps for inserted rows. insertTableRow forces the range to grow
        /// even when rows are inserted further below it.
        /// </summary>
        internal void InsertRows(int row, int count, bool updateHidden = false, bool insertTableRow = false)
        {
            if (_rangeRef.Row != -1)
            {
                // Insertions below the range are ignored, except directly after Row2, which
                // extends the range.
                if (_rangeRef.Row2 < row && !insertTableRow && _rangeRef.Row2 + 1 != row/*a new row is inserted to the filtering range end*/)
                {
                    return;
                }
                if (_rangeRef.Row >= row)
                {
                    // Inserted at or above the header, so the whole range moves down.
                    _rangeRef.Offset(count, 0);
                }
                else
                {
                    // Inserted inside the range or just after its end, so Row2 grows by count; for
                    // a range on rows 3..10, two rows inserted at 11 give Row2 = 12.
                    _rangeRef = new Reference(
                        _rangeRef.Row,
                        _rangeRef.Column,
                        _rangeRef.Row2 + count,
                        _rangeRef.Column2);
                }
            }

            for (int i = 0; i < _filterColumnsLength; i++)
            {
                if (_filterColumns[i].ActiveFilterIndex != -1)
                {
                    // Active columns' bitmaps open a gap at the inserted rows.
                    this._filterColumns[i]._filteredOutBitmap?.Insert(row, count);
                }
            }

			// The caller asks to shift the shared hidden storage too, with layout marked dirty
			// from the insertion point to the new last row.
			if (updateHidden)
			{
				this._hiddenStorage.Insert(row, count);
				var ws = this._container.Worksheet;
				var rowAxis = ws._layoutManager._rowAxis;
				rowAxis.MarkLayoutHiddenBitmapDirty(row, ws.RowCount + count - 1);
			}
        }

        /// <summary>
        /// Removes the specified filter from the supplied column.
        /// </summary>
        /// <param name="column">Column on which the filter has to removed.</param>
        /// <param name="filter">Filter which has to be removed.</param>
        /// <param name="notify">Indicates whether to notify UIManager or not.</param>
        public void RemoveFilter(int column, Filter filter, bool notify = true)
        {
            // Looks up the column by its _columnIndex value and the filter by reference; it does
            // nothing when either is not found.
            int columnToRemove = this.BinarySearchAutoFilterColumn(column);
            var columnIndex = columnToRemove;
            if (columnToRemove >= 0 && _filterColumns[columnIndex]._filters != null && _filterColumns[columnIndex]._filterLength > 0)
            {
                var filterIndex = Array.IndexOf(_filterColumns[columnIndex]._filters, filter, 0, _filterColumns[columnIndex]._filterLength);
                if (filterIndex >= 0)
                {
                    this.RemoveFilter(columnIndex, column, filterIndex, notify);
                }
            }
        }

        /// <summary>
        /// index is the entry's slot and column its _columnIndex. A filterIndex of -1 drops the
        /// whole list, and removing the last filter drops the entry too unless it carries extension
        /// data, in which case the entry stays with an empty list.
        /// </summary>
        internal void RemoveFilter(int index, int column, int filterIndex, bool notify = true)
        {
            if (filterIndex == -1)
            {
                if (_filterColumns[index]._extendData == null)
                {
                    this.RemoveEntireColumnFilter(index);
                    return;
                }

                _filterColumns[index]._filters = EmptyArray<Filter>.Instance;
                _filterColumns[index]._filterLength = 0;
                return;
            }

            // Removing the active filter first unhides this column's rows through Clear, with
            // removing false so the entry stays in place.
            if (filterIndex == _filterColumns[index].ActiveFilterIndex)
            {
                Clear(column, false, notify);
            }

            if (_filterColumns[index]._filterLength == 1)
            {
                if (_filterColumns[index]._extendData == null)
                {
                    RemoveEntireColumnFilter(index);
                    return;
                }

                _filterColumns[index]._filters = EmptyArray<Filter>.Instance;
                _filterColumns[index]._filterLength = 0;
                return;
            }

            // The removed filter is disposed, the later ones shift down, and the freed last slot
            // is set to null.
            _filterColumns[index]._filters[filterIndex].Dispose();
            if (filterIndex + 1 < _filterColumns[index]._filterLength)
            {
                Array.Copy(
                    _filterColumns[index]._filters,
                    filterIndex + 1,
                    _filterColumns[index]._filters,
                    filterIndex,
                    _filterColumns[index]._filterLength - (filterIndex + 1));
            }

            _filterColumns[index]._filters[_filterColumns[index]._filterLength - 1] = null;
            _filterColumns[index]._filterLength--;
            // Keeps the active index on the same filter: with filters [A,B,C], active 2, removing
            // 0 leaves [B,C] with active 1.
            if (filterIndex < _filterColumns[index].ActiveFilterIndex)
            {
                _filterColumns[index].ActiveFilterIndex--;
            }
        }

        /// <summary>
        /// Disposes every filter of the entry at slot index, then closes the gap, resets the freed
        /// last slot to Empty and shrinks the count.
        /// </summary>
        internal void RemoveEntireColumnFilter(int index)
        {
            var filterLength = _filterColumns[index]._filterLength;
            if (filterLength != 0)
            {
                var filters = _filterColumns[index]._filters;
                for (var i = 0; i != filterLength; i++)
                {
                    filters[i].Dispose();
                }
            }

            if (index < _filterColumnsLength - 1)
            {
                Array.Copy(_filterColumns, index + 1, _filterColumns, index, _filterColumnsLength - (index + 1));
            }

            _filterColumns[_filterColumnsLength - 1] = AutoFilterColumn.Empty;
            _filterColumnsLength--;
        }

        /// <summary>
        /// Shifts every entry at or after the inserted column by count; for example, {1,3,5} with 2
        /// columns inserted at 3 becomes {1,5,7}. Inserting at column 0 changes nothing here, the
        /// sort included.
        /// </summary>
        internal void InsertColumns(int column, int count)
        {
            if (column > 0)
            {
                var position = this.BinarySearchAutoFilterColumn(column);
                if (position < 0)
                {
                    position = ~position;
                }

                while (position < _filterColumnsLength)
                {
                    this._filterColumns[position]._columnIndex += count;
                    position++;
                }

                if (_sort != null)
                {
                    this._sort.InsertColumn(column, count);
                }
            }
        }

        /// <summary>
        /// Removes the entries inside deleted columns and shifts later ones left, then rebuilds
        /// visibility when a cleared column had hidden rows. The return value tells whether any
        /// visibility changed.
        /// </summary>
        internal bool RemoveColumns(int column, int count)
        {
            var columnRemove = column + count;
            // The deletion is clamped to the range's right edge so that count only covers columns
            // the filter owns.
            if (columnRemove > _rangeRef.Column2 + 1)
            {
                columnRemove = _rangeRef.Column2 + 1;
                count = columnRemove - column;
            }

            bool res = false;
            bool shifted = false;
            // A miss gives the complement of the first slot at or after column.
            var position = this.BinarySearchAutoFilterColumn(column);
            if (position < 0)
            {
                position = ~position;
                // No entry lies at or after column, so there is nothing to remove or shift.
                if (position >= _filterColumnsLength)
                {
                    shifted = true;
                }
                else if (_filterColumns[position]._columnIndex >= columnRemove)
                {
                    // The first following entry is past the deleted block: no entry is removed,
                    // and all following entries move left.
                    do
                    {
                        this._filterColumns[position]._columnIndex -= count;
                        position++;
                    } while (position < _filterColumnsLength);

                    shifted = true;
                }
            }

            if (!shifted)
            {
                // removeEnd is the first slot at or after the column just past the deletion, so
                // entries in [position, removeEnd) are removed.
                var removeEnd = this.BinarySearchAutoFilterColumn(columnRemove);
                if (removeEnd < 0)
                {
                    removeEnd = ~removeEnd;
                }

			    // A range made only of a header row keeps its entries here; removal happens for
			    // taller ranges and whole-column filters.
			    if (_rangeRef.Row != _rangeRef.Row2 || _rangeRef.Row == -1)
			    {
                    for (int i = position; i < removeEnd; i++)
                    {
                        // Each cleared entry reports whether its visibility changed, and the
                        // results are ORed into res.
                        res |= this._filterColumns[i].Clear(i, false);
                    }

                    if (removeEnd < _filterColumnsLength)
                    {
                        var removed = removeEnd - position;

                        // Example: entries {1,2,6} with columns 2..3 removed give position 1 and
                        // removeEnd 2; slot 2 moves to slot 1, the count becomes 2, and index 6
                        // becomes 4.
                        Array.Copy(
                            _filterColumns,
                            removeEnd,
                            _filterColumns,
                            position,
                            _filterColumnsLength - removeEnd);

                        Array.Clear(this._filterColumns, this._filterColumnsLength - removed, removed);

                        _filterColumnsLength -= removed;

                        for (var i = position; i < _filterColumnsLength; i++)
                        {
                            this._filterColumns[i]._columnIndex -= count;
                        }
                    }
                    else
                    {
                        // No entry follows the removed block, so the tail is cleared and the count
                        // drops to position.
                        var removed = removeEnd - position;
                        removeEnd = this._filterColumnsLength - removed;

                        if (removeEnd > 0)
                        {
                            Array.Clear(this._filterColumns, removeEnd, removed);
                        }
                        else
                        {
                            Array.Clear(this._filterColumns, 0, this._filterColumnsLength);
                        }

                        _filterColumnsLength = position;
                    }

                    // Only when some cleared column changed visibility are hidden rows rebuilt and
                    // listeners told.
                    if (res)
                    {
                        this.RecombineVisibility();
                        this.GetFilteringRows(out var start, out var end);
                        var ws = this._container.Worksheet;
                        var rowAxis = ws._layoutManager._rowAxis;
                        rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
                        if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);

                        this._container.OnAutoFilterChanged(-1, start, end);
                        ws.NotifyRowVisibilityChange(start, end, true, false);
                    }
                }
            }

            if (_sort != null)
            {
                // The sort drops the same columns, even when no filter entry changed.
                this._sort.RemoveColumns(column, count);
            }

            return res;
        }

        /// <summary>
        /// Moves the entries covering [column, column + count) to the slot before toColumn. Entries
        /// between them are lowered by count, and the moved ones are raised by count after the
        /// block is rotated.
        /// </summary>
        internal void MoveColumns(int column, int toColumn, int count)
        {
            var columnRemove = column + count;
            if (columnRemove > _rangeRef.Column2 + 1)
            {
                columnRemove = _rangeRef.Column2 + 1;
                count = columnRemove - column;
            }

            var position = this.BinarySearchAutoFilterColumn(column);
            if (position < 0)
            {
                position = ~position;
                // No entry at or after column, so there is nothing to move.
                if (position == this._filterColumnsLength) return; 
            }

            var removeEnd = this.BinarySearchAutoFilterColumn(columnRemove);
            if (removeEnd < 0)
            {
                removeEnd = ~removeEnd;
            }

            // Number of entries inside the moved column block.
            var removed = removeEnd - position;
            var toPosition = this.BinarySearchAutoFilterColumn(toColumn);
            if (toPosition < 0)
            {
                toPosition = ~toPosition;
            }

            // Lowers every entry from the block start up to the target slot, the moved ones
            // included; those are raised again further down.
            for (int i = position; i < toPosition; i++)
            {
                this._filterColumns[i]._columnIndex -= count;
            }

            if (removed != 0)
            {
                AutoFilterColumn[] buffer; int bufferPosition;
                // Spare capacity at the array's tail serves as scratch when it is large enough;
                // otherwise a temporary array holds the block.
                if (this._filterColumns.Length - this._filterColumnsLength >= removed)
                {
                    buffer = this._filterColumns; 
                    bufferPosition = this._filterColumnsLength;
                }
                else
                {
                    buffer = new AutoFilterColumn[removed]; 
                    bufferPosition = 0;
                }

                // Rotation: the block is saved, the entries between are shifted down, and the
                // block is written back just before toPosition.
                if (toPosition != removeEnd)
                {
                    Array.Copy(_filterColumns, position, buffer, bufferPosition, removed);
                    Array.Copy(_filterColumns, removeEnd, _filterColumns, position, toPosition - removeEnd);
                    Array.Copy(buffer, bufferPosition, _filterColumns, toPosition - removed, removed);
                }

                for (int i = toPosition - removed; i < toPosition; i++)
                {
                    this._filterColumns[i]._columnIndex += count;
                }
            }
        }

        /// <summary>
        /// Moves the filter by the offset from (row, column) to (toRow, toColumn). A whole-column
        /// filter moves only when toRow is 0. Its action-manager registration is removed and added
        /// again at the new place.
        /// </summary>
        internal void MoveRange(int row, int column, int toRow, int toColumn)
        {
            var rangeRef = this._rangeRef;
            var rangeRow = rangeRef.Row;
            if (rangeRow != -1 || toRow == 0)
            {
                int rangeRow2;
                // A whole-column filter is registered as rows 0..RowCount-1, so it is removed with
                // the same bounds.
                if (rangeRow == -1)
                {
                    rangeRow = 0;
                    rangeRow2 = this._container.Worksheet.RowCount - 1;
                }
                else
                {
                    rangeRow2 = rangeRef.Row2;
                }

                var ws = this._container.Worksheet;
                ws._actionManager.RemoveRange(rangeRow, rangeRef.Column, rangeRow2, rangeRef.Column2, ActionObserverType.AutoFilter);

                // A row-bound filter loses all its entries and hidden rows before moving; a
                // whole-column filter keeps them.
                if (this.Range.Row != -1)
                {
                    this.ClearInternal(true, false);
                }

                this._rangeRef.Offset(toRow - row, toColumn - column);
                
                var sort = _sort;
                // Only a sort with its own defined range is offset along with the filter.
                if (sort != null && sort._isRangeDefined)
                {
                    sort.Offset(toRow - row, toColumn - column);
                }

                // Registration uses explicit full-height bounds for a whole-column filter and the
                // filter's own range otherwise.
                if (this._rangeRef.Row == -1)
                {
                    rangeRef = new Reference(0, this._rangeRef.Column, this._container.Worksheet.RowCount - 1, this._rangeRef.Column2);
                    ws._actionManager.AddRange(ref rangeRef, new ActionNode(this));
                }
                else
                {
                    ws._actionManager.AddRange(ref _rangeRef, new ActionNode(this));
                }
            }
        }

        /// <summary>
        /// Moves the filter during a range-move action: it clears every entry, shifts the range,
        /// and registers it again under the accessible bounds.
        /// </summary>
        internal void MoveRange(ref ActionData actionData, int translatedRows, int translatedColumns)
        {
            var ws = this._container.Worksheet;
            var rangeRef = this._rangeRef;
            ws.RefineAccessibleRangeReference(ref rangeRef);
            ws._actionManager.RemoveRange(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, ActionObserverType.AutoFilter);
            this.ClearInternal(true, false);

            // The filter is offset forward when the action's source overlaps the range, and
            // backward otherwise, which covers undo.
            if (actionData.IsSourceOverlap(ref rangeRef))
            {
                this._rangeRef.Offset(translatedRows, translatedColumns);
            }
            else //for undo operation:
            {
                this._rangeRef.Offset(-translatedRows, -translatedColumns);
            }

            rangeRef = this._rangeRef;
            ws.RefineAccessibleRangeReference(ref rangeRef);
            ws._actionManager.AddRange(ref rangeRef, new ActionNode(this));
        }

        /// <summary>
        /// Rebuilds the shared hidden rows over the data area as the OR of every entry whose bitmap
        /// holds filtered-out rows.
        /// </summary>
        internal void RecombineVisibility()
        {
            this.GetFilteringRows(out var start, out var end);
            this._hiddenStorage.Clear(start, end);

            for (int j = 0; j < _filterColumnsLength; j++)
            {
                if (_filterColumns[j].ContainsFilteredOut()) 
                {
                    this._hiddenStorage.Or(this._filterColumns[j].GetCachedFilteredOutBitmap(), start, end);
                }
            }
        }

        /// <summary>
        /// ORs column results into a bitmap supplied by the caller without clearing it first,
        /// skipping the entry whose _columnIndex equals excludedColumn.
        /// </summary>
        internal void RecombineVisibility(IndexBitmap hiddenBitmap, int excludedColumn)
        {
            this.GetFilteringRows(out var start, out var end);

            for (int j = 0; j < _filterColumnsLength; j++)
            {
                if (_filterColumns[j]._columnIndex != excludedColumn)
                {
                    // Includes entries with filtered-out rows and active entries whose bitmap has
                    // not been computed yet.
                    if (_filterColumns[j].IsFilteredOut() || _filterColumns[j].ActiveFilterIndex >= 0 && _filterColumns[j]._filteredOutBitmap == null)
                    {
                        hiddenBitmap.Or(this._filterColumns[j].GetCachedFilteredOutBitmap(), start, end);
                    }
                }
            }
        }

        /// <summary>
        /// Gives the data rows of the filter: a range on rows 4..12 gives 5..12, and a whole-column
        /// filter gives 0..last row because -1 + 1 is 0.
        /// </summary>
        internal void GetFilteringRows(out int row, out int row2)
        {
            row = _rangeRef.Row;
            if (row == -1)
            {
                row2 = _container.Worksheet._rowCount - 1;
            }
            else
            {
                row2 = _rangeRef.Row2;
            }
            row += 1; // adjust header row to row index
        }

        /// <summary>
        /// Gets the AutoFilterColumn object for the supplied column index.
        /// </summary>
        /// <param name="column">Column index for which the AutoFilterColumn object has to be retrieved.</param>
        /// <returns>AutoFilterColumn object for the specified column.</returns>
        public AutoFilterColumn this[int column]
        {
            // A column with no entry gets a new detached AutoFilterColumn holding only its index;
            // it is not stored, so changes to it do not reach this filter.
            get
            {
                int res;
                if ((res = BinarySearchAutoFilterColumn(column)) < 0)
                {
                    return new AutoFilterColumn(this)
                    {
                        _columnIndex = column
                    };
                }

                return _filterColumns[res];
            }
        }

        /// <summary>
        /// Shows the filter button on the specified column.
        /// </summary>
        /// <param name="column">Column on which the filter button needs to be shown.</param>
        public void ShowFilterButton(int column)
        {
            // Only existing entries can be shown again; when the button is already visible no
            // notification is sent.
            int columnIndex;
            if ((columnIndex = this.BinarySearchAutoFilterColumn(column)) >= 0)
            {
                if (!this._filterColumns[columnIndex].HiddenButton)
                {
                    return;
                }

                this._filterColumns[columnIndex].HiddenButton = false;
                this._container.NotifyFilterButtonHiddenChanged(false);
            }
        }

        /// <summary>
        /// Hides the filter button on the supplied column.
        /// </summary>
        /// <param name="column">Column on which the filter button needs to be hidden.</param>
        public void HideFilterButton(int column)
        {
            // Creates an entry when the column has none, so the hidden flag has somewhere to live.
            int columnIndex;
            if ((columnIndex = this.BinarySearchAutoFilterColumn(column)) < 0)
            {
                this.m_AddAutoFilterColumn(columnIndex = ~columnIndex);
                this._filterColumns[columnIndex]._columnIndex = column;
                this._filterColumns[columnIndex]._autoFilter = this;
            }
            else if (this._filterColumns[columnIndex].HiddenButton)
            {
                return;
            }

            this._filterColumns[columnIndex].HiddenButton = true;
            this._container.NotifyFilterButtonHiddenChanged(true);
        }

        /// <summary>
        /// Clears all filters.
        /// </summary>
        public void ShowAllData(bool removing = true)
        {
            // Public path always notifies the UI; with removing left true all column entries are
            // dropped.
            this.ShowAllData(removing, true);
        }

        internal void ShowAllData(bool removing, bool notifyUI)
        {
            ClearInternal(removing, notifyUI);
        }

        /// <summary>
        /// Clears every entry and optionally drops them all, then unhides rows through m_ShowAll
        /// when any entry changed visibility. When nothing changed, only the header row is
        /// repainted if notifyUI is set.
        /// </summary>
        internal bool ClearInternal(bool removing, bool notifyUI)
        {
            bool res = false;
            for (int i = 0; i < this._filterColumnsLength; i++)
            {
                res |= this._filterColumns[i].Clear(i, false);
            }
            if (removing)
            {
                this._filterColumns = EmptyArray<AutoFilterColumn>.Instance;
                this._filterColumnsLength = 0;
            }

            // On a disposed worksheet entries are still cleared, but no rows or UI are touched.
            if (this.Worksheet.IsDisposed)
                return res;

            if (res)
            {
                this.m_ShowAll(notifyUI);
                // Returns true even when m_ShowAll found no hidden row to clear.
                return true;
            }

            if (notifyUI)
            {
                this.Worksheet.NotifyUIManager(
                    this._rangeRef.Row,
                    this._rangeRef.Column,
                    this._rangeRef.Row,
                    this._rangeRef.Column2,
                    ActionCategory.AutoFilter,
                    true);
            }

            return false;
        }

        /// <summary>
        /// Releases filter resources. Color filters remove their differential format entry from the
        /// workbook styles (int.MinValue marks none), and other filters are disposed when they
        /// implement IDisposable.
        /// </summary>
        internal void Dispose()
        {
            var colorFilters = this._container.Worksheet._workbook._styles._workbookStyleStorage._differentialFormats;

            var columns = this._filterColumns;
            for (var i = 0; i < _filterColumnsLength; i++)
            {
                var filterLength = columns[i]._filterLength;
                if (filterLength != 0)
                {
                    var filters = columns[i]._filters;
                    for (var j = 0; j < filterLength; j++)
                    {
                        var colorFilter = filters[j] as ColorFilter;
                        if (colorFilter != null)
                        {
                            var dxfId = colorFilter._dxfId;
                            if (dxfId != int.MinValue) colorFilters.Remove(dxfId);
                        }
                        else if (filters[j] is System.IDisposable disposable)
                        {
                            disposable.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears filter on the supplied column.
        /// </summary>
        /// <param name="column">Column on which the filter has to be cleared.</param>
        /// <param name="removing">Indicates whether to remove the column or not.</param>
        /// <param name="fireEvent"></param>
        public void Clear(int column, bool removing = true, bool notify = true, bool fireEvent = false)
        {
            // Forwards to ClearInternal and drops its result.
            this.ClearInternal(column, removing, notify, fireEvent);
        }

        /// <summary>
        /// Clears one column by its _columnIndex value and returns whether visibility changed.
        /// </summary>
        public bool ClearInternal(int column, bool removing = true, bool notify = true, bool fireEvent = false)
        {
            int res;
            if ((res = this.BinarySearchAutoFilterColumn(column)) >= 0)
            {
                return this.m_ClearFiltersForColumn(res, removing, notify, fireEvent);
            }
            else
            {
                // clear can be called when AutoFilter has rows filtered out because of
                // different column filters
                // in that case we need to explicitly clear visibility of filtered rows because
                // there is no filter for excluded column

                GetFilteringRows(out var start, out int end);
                // Only when some data row is hidden does the column-less case unhide all data rows
                // and notify.
                if (_hiddenStorage.GetItemCount(start, end) > 0)
                {
                    _hiddenStorage.Clear(start, end);
                    var ws = this._container.Worksheet;
                    var rowAxis = ws._layoutManager._rowAxis;
                    rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
                    if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);

                    ws.NotifyRowVisibilityChange(start, end, notify, false);

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clears the entry at slot pos, then rebuilds hidden rows from the entries that are still
        /// active so other columns keep filtering. It returns false when the entry's Clear reports
        /// no change.
        /// </summary>
        private bool m_ClearFiltersForColumn(int pos, bool removing, bool notify = true, bool fireEvent = false)
        {
            if (this._filterColumns[pos].Clear(pos, removing))
            {
                var owner = this._container;
                var ws = owner.Worksheet;
                int start = this._rangeRef.Row;
                int end = this._rangeRef.Row2;
                if (start != -1)
                {
                    // A range taller than one row skips its header row.
                    if (start < end)
                    {
                        start++;
                    }
                    else
                    {
                        // A header-only range has no data rows, so only the container is told and
                        // the header cell at Column + pos is repainted.
                        if (notify)
                        {
                            var col = this._rangeRef.Column + pos;
                            owner.OnAutoFilterChanged(_filterColumns[pos]._columnIndex, start, end);
                            var workbookSet = ws.Workbook.WorkbookSet;
                            if (workbookSet._isUIManagerAttached)
                            {
                                workbookSet._uiManager.Invalidate(
                                    ws, start, col, start, col, ActionCategory.AutoFilter, null);
                            }
                        }

                        return true;
                    }
                }
                else
                {
                    // A whole-column filter covers every worksheet row.
                    start = 0;
                    end = ws._rowCount - 1;
                }

                // Clear then OR back the remaining active columns; clearing alone would also
                // unhide rows hidden by other filters.
                this._hiddenStorage.Clear(start, end);

                for (int i = 0; i < this._filterColumnsLength; i++)
                {
                    if (this._filterColumns[i].ActiveFilterIndex != -1)
                    {
                        var filteredOut = this._filterColumns[i].GetCachedFilteredOutBitmap();
                        this._hiddenStorage.Or(filteredOut, start, end);
                    }
                }

                var rowAxis = ws._layoutManager._rowAxis;
                rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
                if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);

                owner.OnAutoFilterChanged(_filterColumns[pos]._columnIndex, start, end);

                ws.NotifyRowVisibilityChange(start, end, notify, fireEvent);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies all filters.
        /// </summary>
        public void ApplyFilter()
        {
            // Re-evaluates every active column and fires the change event.
            this.ApplyFilter(-1, true);
        }

        /// <summary>
        /// Applies all filters except the applied filters on the supplied column.
        /// </summary>
        /// <param name="ignoreIndex">Column for which the filter has to be excluded.</param>
        /// <param name="fireEvent">Indicates whether to fire event or not.</param>
        internal bool ApplyFilter(int ignoreIndex, bool fireEvent = false)
        {
            // Re-runs filters and rebuilds hidden rows. ignoreIndex is a slot whose cached result
            // is reused instead of re-evaluated. It returns false, changing nothing, for a
            // header-only range or when no entry is active.
            int start = this._rangeRef.Row;
            int end = this._rangeRef.Row2;
			if (start < end || start == -1)
			{
                int i;
                for (i = 0; i < _filterColumnsLength; i++)
                {
                    if (_filterColumns[i].ActiveFilterIndex != -1)
                    {
                        break;
                    }
                }

                if (i == _filterColumnsLength)
                {
                    return false;
                }

                // A row-bound range clears only its data rows; a whole-column filter clears the
                // entire bitmap and then covers rows 0..RowCount-1.
                if (start != -1)
                {
                    start++;
                    this._hiddenStorage.Clear(start, end);
                }
                else
                {
                    this._hiddenStorage.Clear();
                    start = 0;
                    end = this._container.Worksheet.RowCount - 1;
                }

                i = 0;
                while (i < _filterColumnsLength)
                {
                    if (_filterColumns[i].ActiveFilterIndex != -1)
                    {
                        // Every active entry is re-evaluated except the ignored slot, and the
                        // results are ORed into the cleared storage.
                        this._hiddenStorage.Or(
                            i != ignoreIndex ? _filterColumns[i].Reapply() : _filterColumns[i].GetCachedFilteredOutBitmap(),
                            start,
                            end);
                    }

                    i++;
                }

                // Hook for derived filters to post-process the combined result; the base version
                // does nothing.
                ProcessVisibilityStorage(-1, this._hiddenStorage);

                var ws = this._container.Worksheet;
                var layout = ws._layoutManager;
                var rowAxis = layout._rowAxis;
                rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
                if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);
                // The visible vertical range is refreshed because the set of hidden rows may have
                // changed.
                layout.UpdateViewVerticalRange();

                this._container.OnAutoFilterChanged(-1, start, end);
                ws.NotifyRowVisibilityChange(start, end, true, fireEvent);

                return true;
			}

			return false;
        }

        /// <summary>
        /// No-op in the base class; derived owners may adjust the hidden storage after it is
        /// rebuilt.
        /// </summary>
        internal virtual void ProcessVisibilityStorage(int columnIndex, IndexBitmap hiddenStorage)
        {
        }

        /// <summary>
        /// Removes AutoFilter.
        /// </summary>
        public void Delete()
        {
            this.Delete(true);
        }

        /// <summary>
        /// Unhides rows only when some filter is active, then asks the container to remove this
        /// filter.
        /// </summary>
        internal void Delete(bool notifyUI)
        {
            if (this.FilterMode)
            {
                this.m_ShowAll(notifyUI);
            }

            this._container.RemoveFilter();
        }

        /// <summary>
        /// Base version returns the bitmap as is and reports no modification.
        /// </summary>
        internal virtual IntervalBitmap ProcessUnFilterRows(IntervalBitmap hiddenStorage, bool reusable, out bool modified)
        {
            modified = false;
            return hiddenStorage;
        }

        /// <summary>
        /// Unhides every data row and notifies. It returns false for a header-only range or when
        /// nothing in the data rows is hidden.
        /// </summary>
        private bool m_ShowAll(bool notifyUI)
        {
            var start = this._rangeRef.Row;
            int end;
            if (start >= 0)
            {
                end = this._rangeRef.Row2;
                if (start < end)
                {
                    start++;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                start = 0;
                end = this._container.Worksheet.RowCount - 1;
            }

            if (this._hiddenStorage.IsEmpty(start, end))
            {
                return false;
            }

            this._hiddenStorage.Clear(start, end);
            var ws = this._container.Worksheet;
            var rowAxis = ws._layoutManager._rowAxis;
            rowAxis.MarkLayoutHiddenBitmapDirty(start, end);
            if (ReferenceEquals(rowAxis._axisHiddenBitmap, this._hiddenStorage)) ws.UpdateRowAxisData(start, end);

            ws.OnAutoFilterCleared(this, start, end);

            // Layout is invalidated from the first data row downward.
            ws.InvalidateLayout(start, 0);

            ws.NotifyRowVisibilityChange(start, end, notifyUI, false);
            return true;
        }

        /// <summary>
        /// Returns the slot whose _columnIndex equals column, or the bitwise complement of the slot
        /// where it would be inserted, so any negative result turns into the insertion point with
        /// ~. Lengths up to 3 are compared directly.
        /// </summary>
        internal int BinarySearchAutoFilterColumn(int column)
        {
            int length = _filterColumnsLength;
            switch (length)
            {
                case 0:
                    return -1;
                case 1:
                    if (_filterColumns[0]._columnIndex != column)
                    {
                        if (_filterColumns[0]._columnIndex >= column)
                        {
                            return -1;
                        }
                        // A single entry below column: insert after it, and ~1 is -2.
                        return -2;
                    }
                    return 0;
                case 2:
                    if (_filterColumns[0]._columnIndex > column)
                    {
                        return -1;
                    }
                    if (_filterColumns[0]._columnIndex == column)
                    {
                        return 0;
                    }
                    if (_filterColumns[1]._columnIndex > column)
                    {
                        return -2;
                    }
                    if (_filterColumns[1]._columnIndex == column)
                    {
                        return 1;
                    }
                    // Both entries are below column, so the insertion point is 2 and ~2 is -3.
                    return -3;
                case 3:
                    if (_filterColumns[1]._columnIndex > column)
                    {
                        if (_filterColumns[0]._columnIndex > column)
                        {
                            return -1;
                        }
                        if (_filterColumns[0]._columnIndex == column)
                        {
                            return 0;
                        }
                        return -2;
                    }
                    if (_filterColumns[1]._columnIndex == column)
                    {
                        return 1;
                    }
                    if (_filterColumns[2]._columnIndex > column)
                    {
                        return -3;
                    }
                    if (_filterColumns[2]._columnIndex == column)
                    {
                        return 2;
                    }
                    return -4;
                default:
                    int left = 0;
                    int right = _filterColumnsLength - 1;
                    do
                    {
                        // Standard halving; for {1,4,6,9} and column 5, left moves to 2 and right
                        // to 1, so the loop returns ~2, which is -3.
                        int middle = left + ((right - left) >> 1);
                        if (_filterColumns[middle]._columnIndex == column)
                        {
                            return middle;
                        }
                        if (_filterColumns[middle]._columnIndex < column)
                        {
                            left = middle + 1;
                        }
                        else
                        {
                            right = middle - 1;
                        }
                    } while (left <= right);
                    return ~left;
            }
        }

        /// <summary>
        /// True for a row-bound range, false for a whole-column filter.
        /// </summary>
        internal bool IsRangeFilter()
        {
            return _rangeRef.Row != -1;
        }

        /// <summary>
        /// Changes the filter's column bounds through an action that the action manager may cancel.
        /// It applies only when the filter belongs directly to a worksheet, not to a table.
        /// </summary>
        internal bool Resize(int column, int column2)
        {
            var ws = this._container.Worksheet;

            if (!ReferenceEquals(this._container, ws))
            {
                return false;
            }

            var rangeColumn = this._rangeRef.Column;
            var rangeColumn2 = this._rangeRef.Column2;
            var rangeRow = this._rangeRef.Row;
            var rangeRow2 = this._rangeRef.Row2;
            var reference = this._rangeRef;
            // A whole-column filter is expressed as rows 0..RowCount-1 for the action and
            // registration calls.
            if (rangeRow == -1)
            {
                reference = new Reference(0, rangeColumn, ws.RowCount - 1, rangeColumn2);
            }

            // Rejects unchanged bounds, a negative start or an inverted span.
            if (column == rangeColumn && column2 == rangeColumn2 || column < 0 || column2 < column)
            {
                return false;
            }

            // The new columns must overlap the current ones; disjoint bounds are refused.
            if (column <= rangeColumn2 && column2 >= rangeColumn)
            {
                var actionData = ws._workbookSet._commandManager.CreateActionData(
                    ws,
                    reference.Row,
                    column,
                    reference.Row2,
                    column2,
                    Actions.AutoFilter,
                    ActionData.FILTER_ACTION_RESIZE,
                    this);
                if (ws._actionManager.ShouldStopProcessing(ref actionData))
                {
                    return false;
                }

                ws._actionManager.RemoveRange(ref reference, ActionObserverType.AutoFilter);
                var newRange = new Reference(_rangeRef.Row, column, _rangeRef.Row2, column2);
                // The Range setter drops or remaps column entries for the new bounds.
                this.Range = newRange;
                if (rangeRow == -1)
                {
                    newRange = new Reference(0, column, ws.RowCount - 1, column2);
                }

                ws._actionManager.AddRange(ref newRange, new ActionNode(this));
                actionData.ExecuteFinalize();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves a cell's fill id, font color and number formatter for filter comparisons. The
        /// cell style is used when one is given, the row style otherwise, and int.MinValue marks an
        /// unset id throughout. Flattened styles resolve through named-style records by xfId;
        /// non-flattened styles merge named and row styles first.
        /// </summary>
        internal static void GetCompositeFilterDataInternal(
            Workbook workbook,
            int row,
            int column,
            int cellStyleID,
            int rowStyleID,
            int columnNumberFormatId,
            bool excludeStyles,
            ref FilterDataEntry filterDataEntry,
            ISortOwner sortOwner)
        {
            var styles = workbook._styles;
            var isFlatten = styles.IsFlattenStyles;
            var styleStorage = styles._workbookStyleStorage;
            WorksheetStyleStorage worksheetStyleStorage = null;
            var culture = workbook._workbookSet.Culture;
            Worksheet worksheet = null;

            // The owner only selects the worksheet whose style storage and culture context are
            // used.
            switch (sortOwner)
            {
                case Worksheet w:
                    worksheetStyleStorage = w._styleStorage;
                    worksheet = w;
                    break;
                case AutoFilter filter:
                    worksheetStyleStorage = filter._container.Worksheet._styleStorage;
                    worksheet = filter._container.Worksheet;
                    break;
                case Table table:
                    worksheetStyleStorage = table.Worksheet._styleStorage;
                    worksheet = table.AutoFilter._container.Worksheet;
                    break;
            }

            // For example, cellStyleID int.MinValue with rowStyleID 5 uses style 5 alone, and no
            // row merge happens.
            var useCellStyle = cellStyleID != int.MinValue;
            var styleId = useCellStyle ? cellStyleID : rowStyleID;
            var styleData = styleStorage._styleDatas._valueLookup[styleId];

            if (!isFlatten)
            {
                if (styleData._name != null || styleData._extended != null)
                {
                    worksheetStyleStorage.LookupNamedStyle(ref styleData);
                }

                // A cell style is completed with the row style's settings through Merge.
                if (useCellStyle && rowStyleID != int.MinValue)
                {
                    var rowStyleData = styleStorage._styleDatas._valueLookup[rowStyleID];
                    if (rowStyleData._name != null || rowStyleData._extended != null)
                    {
                        worksheetStyleStorage.LookupNamedStyle(ref rowStyleData);
                    }
                    styleData.Merge(ref rowStyleData);
                }
            }

            int fontId = int.MinValue;
            var resolveFontColor = true;
            filterDataEntry.Fill = Fill.NoFillInternal;

            if (isFlatten)
            {
                // Styles excluded or style 0 give no fill and automatic font color, and no font
                // lookup follows.
                if (excludeStyles || styleId == 0)
                {
                    filterDataEntry.FillId = 0;
                    filterDataEntry.Fill = Fill.NoFillInternal;
                    filterDataEntry.FontColor = Color.AutoInternal;
                    resolveFontColor = false;
                }
                else if (styleData._xfId == 0)
                {
                    // xfId 0 means no named-style parent, so only the style's own applyment flags
                    // decide fill and font.
                    if ((styleData._applyment & StyleFormatApplyment.Fill) != 0)
                    {
                        filterDataEntry.FillId = styleData._fillID;
                    }
                    else
                    {
                        filterDataEntry.FillId = 0;
                    }

                    if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        var font = styleStorage._fonts._valueLookup[styleData._fontID];
                        // A font without a color, or with the normal named font's color, counts as
                        // automatic.
                        if ((font._attributes & FontAttributes.Color) == 0 || font._color.Equals(ref styleStorage._normalNamedFont._color))
                        {
                            filterDataEntry.FontColor = Color.AutoInternal;
                        }
                        else
                        {
                            filterDataEntry.FontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, font._color);
                        }
                    }
                    else
                    {
                        filterDataEntry.FontColor = Color.AutoInternal;
                    }

                    resolveFontColor = false;
                }
                else if ((styleData._applyment & StyleFormatApplyment.Fill) != 0)
                {
                    // The style applies its own fill; the font comes from the style, or from the
                    // named style when only that one applies a font.
                    filterDataEntry.FillId = styleData._fillID;
                    if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = styleData._fontID;
                    }
                    else
                    {
                        var namedStyleData = styleStorage._namedStyleDatas.Get(styleData._xfId)._styleData;
                        if ((namedStyleData._applyment & StyleFormatApplyment.Font) != 0)
                        {
                            // The style's own font id wins when it is set; otherwise the named
                            // style's font id is used.
                            fontId = styleData._fontID != int.MinValue ? styleData._fontID : namedStyleData._fontID;
                        }
                    }
                }
                else
                {
                    // The style applies no fill: the fill comes from the named style when that one
                    // applies it, else it is 0.
                    var namedStyleDataInternal = styleStorage._namedStyleDatas.Get(styleData._xfId)._styleData;
                    if ((namedStyleDataInternal._applyment & StyleFormatApplyment.Fill) != 0)
                    {
                        filterDataEntry.FillId = styleData._fillID != int.MinValue ? styleData._fillID : namedStyleDataInternal._fillID;
                    }
                    else
                    {
                        filterDataEntry.FillId = 0;
                    }

                    if ((styleData._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = styleData._fontID;
                    }
                    else if ((namedStyleDataInternal._applyment & StyleFormatApplyment.Font) != 0)
                    {
                        fontId = styleData._fontID != int.MinValue ? styleData._fontID : namedStyleDataInternal._fontID;
                    }
                }
            }
            else
            {
                // In non-flattened mode the merged style carries fill and font ids directly.
                filterDataEntry.FillId = styleData._fillID;
                fontId = styleData._fontID;
            }

            if (resolveFontColor)
            {
                // In flattened mode font id 0 counts as no font, while in other modes any id other
                // than int.MinValue is looked up.
                if (fontId > (isFlatten ? 0 : int.MinValue))
                {
                    var font = styleStorage._fonts._valueLookup[fontId];
                    if ((font._attributes & FontAttributes.Color) != 0)
                    {
                        var color = font._color;
                        // Undefined colors, and in flattened mode the normal font's color, map to
                        // automatic.
                        if (color.IsNoDefinedColor() || isFlatten && color.Equals(ref styleStorage._normalNamedFont._color))
                        {
                            filterDataEntry.FontColor = Color.AutoInternal;
                        }
                        else
                        {
                            filterDataEntry.FontColor = workbook._workbookSet._colorManager.ToArgbColor(workbook, color);
                        }
                    }
                    else
                    {
                        filterDataEntry.FontColor = Color.AutoInternal;
                    }
                }
                else
                {
                    filterDataEntry.FontColor = Color.AutoInternal;
                }
            }

            if (styleData._numberFormatID != int.MinValue)
            {
                // The data format defaults to the column's format id and is replaced by the row
                // style's format when a row style sits under a cell style.
                var dataId = columnNumberFormatId;
                if (useCellStyle && rowStyleID != int.MinValue)
                {
                    var rowStyleData = styleStorage._styleDatas._valueLookup[rowStyleID];
                    if (!isFlatten)
                    {
                        if (rowStyleData._name != null || rowStyleData._extended != null)
                        {
                            worksheetStyleStorage.LookupNamedStyle(ref rowStyleData);
                        }
                    }

                    dataId = rowStyleData._numberFormatID;
                }

                filterDataEntry.Formatter = workbook._styles.GetFormatter(styleData._numberFormatID, dataId, culture);
            }
            else
            {
                // Without a number format on the style, the general formatter is chosen from the
                // cell, row and column ids.
                filterDataEntry.Formatter = workbook._styles.GetGeneralFormatter(worksheet, cellStyleID, rowStyleID, columnNumberFormatId, culture);
            }
        }

        /// <summary>
        /// Virtual entry point that passes this filter as the owner, so the container's worksheet
        /// supplies the style storage.
        /// </summary>
        internal virtual void GetCompositeFilterData(
            Workbook workbook,
            int row,
            int column,
            int cellStyleID,
            int rowStyleID,
            int columnNumberFormatId,
            bool excludeStyles,
            ref FilterDataEntry filterDataEntry)
        {
            GetCompositeFilterDataInternal(
                workbook,
                row,
                column,
                cellStyleID,
                rowStyleID,
                columnNumberFormatId,
                excludeStyles,
                ref filterDataEntry,
                this);
        }

        /// <summary>
        /// Gets Worksheet of AutoFilter.
        /// </summary>
        public Worksheet Worksheet => _container.Worksheet;

        /// <summary>
        /// Range used for sorting, excluding the header row. A header-only range gives
        /// Reference.Empty, and a whole-column filter is returned unchanged.
        /// </summary>
        Reference ISortOwner.SortingRange
        {
            get
            {
                var reference = this._rangeRef;
                if (reference.Row != -1)
                {
                    if (reference.Row < reference.Row2)
                    {
                        reference.Row += 1;
                    }
                    else
                    {
                        return Reference.Empty;
                    }
                }

                return reference;
            }
        }

        /// <summary>
        /// The header guess comes from the container.
        /// </summary>
        YesNoGuess ISortOwner.DefaultSortHeader => this._container.DefaultSortHeader;

        Sort ISortOwner.Sort
        {
            get { return _sort; }
            set { _sort = value; }
        }

        /// <summary>
        /// Gets Sort of AutoFilter.
        /// </summary>
        public Sort Sort
        {
            // Created on first access through the factory, so this getter never returns null.
            get
            {
                if (_sort == null)
                {
                    _sort = _container.Worksheet._workbookSet._factory.GetSort(this);
                }

                return _sort;
            }
        }

        /// <summary>
        /// Parses the text into a filtering criterion using the calc engine's evaluation context,
        /// with Equals passed as the default operator.
        /// </summary>
        internal CustomFilterCriteria ParseCriteria(string inputStringCriteria)
        {
            CustomFilterCriteria customFilter = new CustomFilterCriteria();
            customFilter._criteria = Criteria.Filtering;
            customFilter._criteria.Parse(_container.Worksheet._workbookSet._calcEngine._evaluationContext, inputStringCriteria, Criteria.DefaultOperator.Equals);
            return customFilter;
        }

        /// <summary>
        /// True when any entry's _columnIndex lies in column..column2, whether or not that entry
        /// has an active filter.
        /// </summary>
        internal bool IntersectWithFilteredColumn(int column, int column2)
        {
            var columnCount = this._filterColumnsLength;
            if (columnCount != 0)
            {
                var columns = this._filterColumns;
                var columnCount1 = (uint)(column2 - column);
                for (int i = 0; i < columnCount; i++)
                {
                    int filterColumn = columns[i]._columnIndex;
                    // One unsigned compare checks both bounds, since values below column wrap to
                    // huge numbers. With column 3 and column2 5, index 2 gives uint.MaxValue and
                    // fails, while index 5 gives 2 and passes.
                    if ((uint)(filterColumn - column) <= columnCount1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal void AutoUpdateFilter(int column, int column2)
        {
            // Re-runs every filter only when filtering is active, AutoUpdate is on and an edited
            // column has an entry.
            if (this.FilterMode && this.AutoUpdate && this.IntersectWithFilteredColumn(column, column2))
            {
                this.ApplyFilter();
            }
        }

        #region API

        ISort IAutoFilter.Sort => Sort;

        /// <summary>
        /// A new API range wrapper is created on each access.
        /// </summary>
        IRange IAutoFilter.Range => new GrapeCity.Spreadsheet.API.Range(_container.Worksheet, this.Range);

        IFilters IAutoFilter.Filters => this;

        /// <summary>
        /// Counts the columns in the range, not the entries that hold filters.
        /// </summary>
        int IFilters.Count => Range.ColumnCount;

        IFilter IFilters.this[int index]
        {
            get
            {
                // Out-of-range indexes give null, and each valid access returns a new FilterImpl
                // for that position.
                if (index < 0 || index >= Range.ColumnCount)
                {
                    return null;
                }

                return new API.FilterImpl(this, index);
            }
        }

        #endregion
    }
}
