/*
 * Supplies the choices of a list data validation for one cell as a read-only list that data-bound
 * controls can use. It is built either from a ready array of items or from a validation rule; in
 * the rule case the source range is found lazily, as Count and the indexer call
 * CalculateSourceRange on first use, and the indexer then reads and formats a cell of that range
 * from the sheet on every access. Filter works on a deduplicated copy built once through the
 * indexer, and Match searches the raw entries by typed value. Every mutating interface member is a
 * no-op.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class DataValidationSuggestionList : IBindingList, IList<DataValidationSuggestionItem>
    {
        private Worksheet _worksheet;
        private Worksheet _sourceWorksheet;
        /// <summary>
        /// Set only by the array constructor; when present it takes precedence over any range, and
        /// _count is fixed to its length.
        /// </summary>
        private DataValidationSuggestionItem[] _items;
        /// <summary>
        /// Cache of distinct items built by the first Filter call in range mode.
        /// </summary>
        private DataValidationSuggestionItem[] _distinctItems;
        private BuiltInDataValidation _dataValidation;
        /// <summary>
        /// Trimmed source rectangle in the source sheet, filled by CalculateSourceRange.
        /// </summary>
        private int _firstRow;
        private int _firstColumn;
        private int _lastRow;
        private int _lastColumn;
        private int _columnCount;
        /// <summary>
        /// While CalculateSourceRange runs this holds a sheet column; afterwards it is the number
        /// of empty leading cells in the first row of the rectangle, which the entry numbering
        /// skips.
        /// </summary>
        private int _firstOffset;
        /// <summary>
        /// -1 means the source range has not been worked out yet; 0 also results when no usable
        /// range is found.
        /// </summary>
        private int _count;
        private int _row;
        private int _column;

        internal DataValidationSuggestionList(Worksheet worksheet, DataValidationSuggestionItem[] suggestionList, int row, int column)
        {
            this._worksheet = worksheet;
            this._items = suggestionList;
            this._count = suggestionList.Length;
            this._row = row;
            this._column = column;
        }

        internal DataValidationSuggestionList(Worksheet worksheet, BuiltInDataValidation dataValidation, int row, int column)
        {
            this._worksheet = worksheet;
            this._dataValidation = dataValidation;
            this._row = row;
            this._column = column;
            this._count = -1;
        }

        public int Row => this._row;

        public int Column => this._column;

        event ListChangedEventHandler IBindingList.ListChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        /// <summary>
        /// Returns items whose shown text starts with prefix, compared by the current culture
        /// ignoring case, in list order. Array items are searched as given, so duplicates stay; in
        /// range mode the distinct cache is searched.
        /// </summary>
        public DataValidationSuggestionItem[] Filter(string prefix)
        {
            DataValidationSuggestionItem[] all = this._items ?? this._distinctItems;
            // The first call builds the distinct list from the range and caches it separately, so
            // the indexer and Count still read the range from the sheet.
            if (all == null)
                this._distinctItems = all = GetDistinctItems();
            // A null or empty prefix returns the backing array itself, not a copy.
            if (string.IsNullOrEmpty(prefix))
                return all;
            var result = new DynamicArray<DataValidationSuggestionItem>(0);
            for (int i = 0; i < all.Length; i++)
            {
                if (all[i].Text.StartsWith(prefix, StringComparison.CurrentCultureIgnoreCase))
                {
                    result.Add(all[i]);
                }
            }
            // No match gives the shared empty array instance.
            return result._size != 0 ? result.ToArray() : EmptyArray<DataValidationSuggestionItem>.Instance;
        }

        /// <summary>
        /// Finds the first of the rule's ranges containing the target cell, evaluates the list
        /// source for that position and, if it is a reference, shrinks it to the occupied part of
        /// the referenced sheet. Every early exit falls through to a count of 0.
        /// </summary>
        private void CalculateSourceRange()
        {
            int row = this._row;
            int column = this._column;
            BuiltInDataValidation dataValidation = this._dataValidation;
            if (dataValidation != null)
            {
                var refs = dataValidation._refs;
                for (int index = 0; index < refs.Length; index++)
                {
                    if (refs[index].Contains(row, column))
                    {
                        PrimitiveValue value = dataValidation.EvaluateListValue(index, row, column);
                        // Only the first range containing the cell is tried; any result other than
                        // a reference gives no entries here.
                        if (value._valueType != GrapeCity.CalcEngine.ValueType.Reference && value._valueType != GrapeCity.CalcEngine.ValueType.References)
                            break;
                        var _value = (Value)value;
                        IReferenceSource referenceSource = _value.ReferenceSource;
                        // An external reference is read through its associated worksheet; if that
                        // is null, or the source is neither kind, there is nothing to read.
                        if (referenceSource is Worksheet sourceWorksheet)
                            this._sourceWorksheet = sourceWorksheet;
                        else if (referenceSource is ExternalWorksheet externalWorksheet)
                            this._sourceWorksheet = externalWorksheet._associatedWorksheet;
                        if (this._sourceWorksheet == null)
                            break;
                        var dataStorage = this._sourceWorksheet._dataStorage;
                        int row1 = _value._row;
                        int row2 = _value._row2;
                        int column1 = _value._column;
                        int column2 = _value._column2;
                        int lastUsedColumn;
                        // For binding data the whole column span and the given rows are kept
                        // without trimming, so every cell counts.
                        if (dataStorage.IsBindingData())
                        {
                            this._firstOffset = column1;
                            lastUsedColumn = column2;
                        }
                        else
                        {
                            // Finds the first non-empty column after column1 - 1; the loop below
                            // keeps stepping to later non-empty columns to find the last one not
                            // past column2, so both ends start at occupied columns.
                            long key = dataStorage.NextNonEmptyQuickAccessKey(column1 - 1, out ColumnData columnData, out int keyColumn);
                            if (key == -1L || keyColumn > column2)
                                break;
                            int rangeLastColumn = column2;
                            column1 = column2 = keyColumn;
                            while (true)
                            {
                                key = dataStorage.NextNonEmptyQuickAccessKey(key, out columnData, out keyColumn);
                                if (key == -1L || keyColumn > rangeLastColumn)
                                    break;
                                column2 = keyColumn;
                            }
                            // Narrows columns from both sides until each end column has data
                            // somewhere in rows row1 to row2, then narrows rows until each end row
                            // has data in the column span.
                            do
                            {
                                columnData = dataStorage[column1];
                                if (columnData != null && !columnData.IsEmpty(row1, row2))
                                    break;
                                ++column1;
                            } while (column1 <= column2);
                            while (column2 >= column1)
                            {
                                columnData = dataStorage[column2];
                                if (columnData != null && !columnData.IsEmpty(row1, row2))
                                    break;
                                --column2;
                            }
                            if (column1 > column2)
                                break;
                            do
                            {
                                if (!dataStorage.IsEmpty(row1, column1, column2))
                                    break;
                                ++row1;
                            } while (row1 <= row2);
                            while (row2 >= row1 && dataStorage.IsEmpty(row2, column1, column2))
                                --row2;
                            if (row1 > row2)
                                break;
                            // Within the trimmed box the first row may still start, and the last
                            // row still end, with empty cells; these are measured so the entries
                            // can skip them.
                            int firstUsedColumn = column1;
                            while (dataStorage.IsEmpty(row1, firstUsedColumn))
                                ++firstUsedColumn;
                            this._firstOffset = firstUsedColumn;
                            lastUsedColumn = column2;
                            while (dataStorage.IsEmpty(row2, lastUsedColumn))
                                --lastUsedColumn;
                        }
                        this._firstRow = row1;
                        this._lastRow = row2;
                        this._firstColumn = column1;
                        this._lastColumn = column2;
                        this._columnCount = column2 - column1 + 1;
                        this._firstOffset -= column1;
                        // Cells of the box minus the leading blanks of the first row and the
                        // trailing blanks of the last. E.g. rows 2 to 4, columns 1 to 3, first row
                        // data from column 2, last row data up to column 2: 3 * 3 - 1 - 1 = 7.
                        // Blank cells in between still count as entries.
                        this._count = (row2 - row1 + 1) * (column2 - column1 + 1) - this._firstOffset - (column2 - lastUsedColumn);
                        return;
                    }
                }
            }
            this._count = 0;
        }

        public int Count
        {
            get
            {
                if (this._count == -1)
                    CalculateSourceRange();
                return this._count;
            }
        }

        /// <summary>
        /// Maps index row by row over the trimmed box, starting _firstOffset cells into the first
        /// row.
        /// </summary>
        public DataValidationSuggestionItem this[int index]
        {
            get
            {
                if (this._items != null)
                    return this._items[index];
                if (this._count == -1)
                    CalculateSourceRange();
                int remainder;
                int firstColumn = this._firstColumn;
                // E.g. columns 1 to 3, _firstRow 2, _firstOffset 1: index 2 gives quotient 0 and
                // remainder 2, shifted to 3, which wraps to row 3, column 1; index 0 gives row 2,
                // column 2.
                int row = MathOptimizer.DivRem(index, this._lastColumn - firstColumn + 1, out remainder) + this._firstRow;
                if ((remainder = remainder + this._firstOffset) >= this._columnCount)
                {
                    remainder -= this._columnCount;
                    ++row;
                }
                int column = remainder + firstColumn;
                Worksheet worksheet = this._sourceWorksheet;
                ColumnDataJumper jumper = new ColumnDataJumper();
                // Reads the cell through the source sheet's column data; when the jumper yields no
                // column data the cell counts as empty.
                ColumnData columnData = jumper.Init(worksheet, column, column, row, row, false, true);
                PrimitiveValue value;
                if (columnData != null)
                {
                    value= new PrimitiveValue();
                    columnData.GetValue(worksheet._workbookSet._calcEngine._evaluationContext, row, value, false);
                }
                else
                    value = PrimitiveValue.EMPTY;
                // An empty cell becomes an item with blank text and default type; otherwise the
                // text is formatted with the cell's own formatter from the source sheet.
                return value._valueType == GrapeCity.CalcEngine.ValueType.Empty ? new DataValidationSuggestionItem { _formattedText = "" } :
                        new DataValidationSuggestionItem(worksheet.GetFormattedText(value, worksheet.GetCellFormatter(row, column)), value);
            }
            // Writes are ignored; the list is read-only.
            set
            {
            }
        }

        /// <summary>
        /// Keeps the first occurrence of each item in list order, using the item's Equals and
        /// GetHashCode, so the same text with a different type or format stays separate. Each step
        /// reads a cell through the indexer.
        /// </summary>
        private DataValidationSuggestionItem[] GetDistinctItems()
        {
            DynamicArray<DataValidationSuggestionItem> result = new DynamicArray<DataValidationSuggestionItem>(0);
            HashSet<DataValidationSuggestionItem> hashSet = new HashSet<DataValidationSuggestionItem>();
            for (int index = 0, count = this.Count; index < count; ++index)
            {
                DataValidationSuggestionItem item = this[index];
                if (!hashSet.Contains(item))
                {
                    result.Add(item);
                    hashSet.Add(item);
                }
            }
            return result._size != 0 ? result.ToArray() : EmptyArray<DataValidationSuggestionItem>.Instance;
        }

        /// <summary>
        /// Returns the index of the first entry whose type and value equal value after it is
        /// converted to an engine value, or -1. The engine type code is cast straight to
        /// PrimitiveValueType.
        /// </summary>
        public int Match(object value)
        {
            PrimitiveValue primitiveValue = new PrimitiveValue();
            primitiveValue.SetValue(value, false);
            PrimitiveValueType valueType = (PrimitiveValueType)primitiveValue._valueType;
            int count = this.Count;
            for (int index = 0; index != count; ++index)
            {
                DataValidationSuggestionItem suggestionItem = this[index];
                if (suggestionItem._valueType == valueType)
                {
                    switch (valueType)
                    {
                        case PrimitiveValueType.Error:
                            if (suggestionItem._calcError == primitiveValue._error)
                                return index;
                            break;
                        case PrimitiveValueType.Logical:
                            if (suggestionItem._logical == primitiveValue._boolean)
                                return index;
                            break;
                        case PrimitiveValueType.String:
                            // Strings match ordinally ignoring case, unlike the culture-based
                            // prefix test in Filter.
                            if (string.Equals(suggestionItem._text, primitiveValue._text, StringComparison.OrdinalIgnoreCase))
                                return index;
                            break;
                        case PrimitiveValueType.Number:
                            if (suggestionItem._number == primitiveValue._number)
                                return index;
                            break;
                        case PrimitiveValueType.Date:
                            if (suggestionItem._dateTime == primitiveValue._date)
                                return index;
                            break;
                        case PrimitiveValueType.Time:
                            if (suggestionItem._timespan == primitiveValue._timeSpan)
                                return index;
                            break;
                        // Any other type, such as Empty, matches the first entry of that same
                        // type.
                        default:
                            return index;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// The interface members below describe a fixed, read-only, unsorted list; changes,
        /// searching and sorting are not offered.
        /// </summary>
        bool ICollection<DataValidationSuggestionItem>.IsReadOnly => true;

        bool IBindingList.AllowNew => false;

        bool IBindingList.AllowEdit => false;

        bool IBindingList.AllowRemove => false;

        bool IBindingList.SupportsChangeNotification => false;

        bool IBindingList.SupportsSearching => false;

        bool IBindingList.SupportsSorting => false;

        bool IBindingList.IsSorted => false;

        PropertyDescriptor IBindingList.SortProperty => null;

        ListSortDirection IBindingList.SortDirection => ListSortDirection.Ascending;

        bool IList.IsReadOnly => true;

        bool IList.IsFixedSize => true;

        int ICollection.Count => this.Count;

        object ICollection.SyncRoot => this;

        bool ICollection.IsSynchronized => false;

        object IList.this[int index]
        {
            get => this[index];
            set
            {
            }
        }

        void ICollection<DataValidationSuggestionItem>.Add(DataValidationSuggestionItem a)
        {
        }

        void ICollection<DataValidationSuggestionItem>.Clear()
        {
        }

        bool ICollection<DataValidationSuggestionItem>.Contains(DataValidationSuggestionItem a) => false;

        /// <summary>
        /// Copies every entry, reading each cell in range mode, into a starting at offset b; the
        /// array must have room for Count items.
        /// </summary>
        void ICollection<DataValidationSuggestionItem>.CopyTo(
          DataValidationSuggestionItem[] a,
          int b)
        {
            int index = 0;
            for (int count = this.Count; index < count; ++index)
                a[index + b] = this[index];
        }

        /// <summary>
        /// Count is read once at the start; each yielded item is read afresh through the indexer.
        /// </summary>
        IEnumerator<DataValidationSuggestionItem> IEnumerable<DataValidationSuggestionItem>.GetEnumerator()
        {
            int index = 0;
            for (int count = this.Count; index < count; ++index)
                yield return this[index];
        }

        IEnumerator IEnumerable.GetEnumerator() => ((IEnumerable<DataValidationSuggestionItem>) this).GetEnumerator();

        int IList<DataValidationSuggestionItem>.IndexOf(DataValidationSuggestionItem a) => -1;

        void IList<DataValidationSuggestionItem>.Insert(int a, DataValidationSuggestionItem b)
        {
        }

        bool ICollection<DataValidationSuggestionItem>.Remove(DataValidationSuggestionItem a) => false;

        void IList<DataValidationSuggestionItem>.RemoveAt(int a)
        {
        }

        object IBindingList.AddNew() => null;

        void IBindingList.AddIndex(PropertyDescriptor a)
        {
        }

        void IBindingList.ApplySort(PropertyDescriptor a, ListSortDirection b)
        {
        }

        int IBindingList.Find(PropertyDescriptor a, object b) => -1;

        void IBindingList.RemoveIndex(PropertyDescriptor a)
        {
        }

        void IBindingList.RemoveSort()
        {
        }

        int IList.Add(object a) => -1;

        bool IList.Contains(object a) => false;

        void IList.Clear()
        {
        }

        int IList.IndexOf(object a) => -1;

        void IList.Insert(int a, object b)
        {
        }

        void IList.Remove(object a)
        {
        }

        void IList.RemoveAt(int a)
        {
        }

        /// <summary>
        /// The non-generic copy does nothing.
        /// </summary>
        void ICollection.CopyTo(Array a, int b)
        {
        }
    }
}
