using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;
using System.Globalization;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The sort state of a worksheet, a table or an auto filter: the range, the sort fields (keys) and the options,
    /// and the sort itself (<see cref="Apply"/>). A field's key is its offset in the range: a column offset when
    /// sorting rows, a row offset when sorting columns.
    /// </summary>
    // not sealed: 046's SpreadSort, which the grid's factory makes, derives it
    public class Sort : ISort
    {
        internal ISortOwner _owner;
        Worksheet _worksheet;
        internal Reference _ref = Reference.Empty;
        /// <summary>
        /// True when the range was set (SetRange, Range) rather than taken from the owner's sorting range.
        /// </summary>
        internal bool _isRangeDefined;
        internal List<SortField> _fields = new List<SortField>();
        bool _matchCase;
        SortOrientation _orientation;
        SortMethod _sortMethod = SortMethod.PinYin;
        YesNoGuess _header = YesNoGuess.No;

        internal Sort()
        {
        }

        internal Sort(IWorksheet worksheet, Reference range)
        {
            _worksheet = (Worksheet)worksheet;
            _ref = range;
        }

        internal Sort(ISortOwner owner)
        {
            _owner = owner;
        }

        internal Worksheet Worksheet => _owner != null ? _owner.Worksheet : _worksheet;

        /// <summary>
        /// Number of sort fields.
        /// </summary>
        public int Count => _fields.Count;

        internal bool IsEmpty() => _fields.Count == 0;

        /// <summary>
        /// The range to sort: the range set, else the owner's sorting range.
        /// </summary>
        public Reference Range
        {
            get => _isRangeDefined || _owner == null ? _ref : _owner.SortingRange;
            set
            {
                _ref = value;
                _isRangeDefined = true;
            }
        }

        public bool MatchCase { get => _matchCase; set => _matchCase = value; }

        public SortOrientation Orientation { get => _orientation; set => _orientation = value; }

        public SortMethod SortMethod { get => _sortMethod; set => _sortMethod = value; }

        public YesNoGuess Header { get => _header; set => _header = value; }

        public IRange Rng => Worksheet.Range(Range);

        public ISortFields SortFields => new SortFieldCollection(this);

        public void SetRange(Reference rng)
        {
            if (!rng.IsValid() || rng.Row < 0 || rng.Column < 0)
                throw new InvalidOperationException(Localizer.Exceptions.GetLocalizedText(ExceptionStrings.SORT_RANGE_IS_INVALID));
            Range = rng;
        }

        public void SetRange(string rng)
        {
            SetRange(ParseReference(rng));
        }

        public void SetRange(IRange rng)
        {
            SetRange(new Reference(rng.Row, rng.Column, rng.Row2, rng.Column2));
        }

        internal static Reference ParseReference(string address)
        {
            RangeReference r = default(RangeReference);
            if (address == null || !FormulaEngine.TryParseA1ReferenceInternal(address, 0, 0, ref r))
                throw new InvalidOperationException(Localizer.Exceptions.GetLocalizedText(ExceptionStrings.SORT_RANGE_IS_INVALID));
            return (Reference)r;
        }

        /// <summary>
        /// Removes the sort fields and, with clearRange, the range set.
        /// </summary>
        internal void Clear(bool clearRange = true)
        {
            _fields.Clear();
            if (clearRange)
            {
                _ref = Reference.Empty;
                _isRangeDefined = false;
            }
        }

        internal SortField AddField(int key, SortOrder order, SortDataOption dataOption, SortOn sortOn = SortOn.Value)
        {
            var field = new SortField(this, key) { _order = order, _dataOption = dataOption, _sortOn = sortOn };
            _fields.Add(field);
            return field;
        }

        /// <summary>
        /// BrtBeginSortState and its BrtBeginSortCond records up to BrtEndSortState (MS-XLSB): the range (RfX),
        /// fCaseSensitive, fColumnSort, fAltMethod (stroke), then per condition fSortDes and sortOn, its range
        /// (the key), and for an icon its set and index. As ReadSortState, a colour's dxf and a custom list are not kept.
        /// </summary>
        internal void ImportBiff12(ImportContext context, Biff12RecordVisitor record)
        {
            var range = Reference.Empty;
            range.ImportBiff12(record);
            Range = range;
            ushort flags = record.ReadUInt16();
            _matchCase = (flags & 0x01) != 0;
            _orientation = (flags & 0x02) != 0 ? SortOrientation.Columns : SortOrientation.Rows;
            _sortMethod = (flags & 0x04) != 0 ? SortMethod.Stroke : SortMethod.PinYin;
            while (record.MoveNextRecord() && record.Type != RecordType.BrtEndSortState)
            {
                if (record.Type != RecordType.BrtBeginSortCond)
                    continue;
                ushort condFlags = record.ReadUInt16();
                var sortOn = (SortOn)((condFlags >> 1) & 0x0F);
                var key = Reference.Empty;
                key.ImportBiff12(record);
                var field = AddField(GetKeyIndex(ref key), (condFlags & 0x01) != 0 ? SortOrder.Descending : SortOrder.Ascending, SortDataOption.Normal, sortOn);
                if (sortOn == SortOn.Icon)
                {
                    var icon = new CfIcon();
                    icon.ImportBiff12(record);
                    field.SetIcon(icon);
                }
            }
        }

        /// <summary>
        /// Key offset of the given key range in the sort range.
        /// </summary>
        internal int GetKeyIndex(ref Reference key)
        {
            var range = Range;
            return _orientation == SortOrientation.Rows ? key.Column - range.Column : key.Row - range.Row;
        }

        /// <summary>
        /// Keys at or after index move by count.
        /// </summary>
        internal void InsertColumn(int index, int count)
        {
            for (int i = 0; i < _fields.Count; i++)
            {
                if (_fields[i]._index >= index)
                    _fields[i]._index += count;
            }
        }

        /// <summary>
        /// Keys in [index, index + count) are removed, later keys move back by count.
        /// </summary>
        internal void RemoveColumns(int index, int count)
        {
            for (int i = _fields.Count - 1; i >= 0; i--)
            {
                int key = _fields[i]._index;
                if (key >= index + count)
                    _fields[i]._index = key - count;
                else if (key >= index)
                    _fields.RemoveAt(i);
            }
        }

        internal void Offset(int rows, int columns)
        {
            _ref.Offset(rows, columns);
        }

        /// <summary>
        /// The owner's range becomes value (the owner's range is still the old one): a range set keeps its place
        /// against the owner's edges.
        /// </summary>
        internal void MoveRange(Reference value)
        {
            if (!_isRangeDefined || _owner == null || _ref.IsEmpty())
                return;
            var old = _owner.Range;
            if (old.IsEmpty() || value.IsEmpty())
                return;
            _ref = new Reference(_ref.Row + value.Row - old.Row, _ref.Column + value.Column - old.Column,
                _ref.Row2 + value.Row2 - old.Row2, _ref.Column2 + value.Column2 - old.Column2);
        }

        internal void CopyTo(Sort target)
        {
            target._ref = _ref;
            target._isRangeDefined = _isRangeDefined;
            target._matchCase = _matchCase;
            target._orientation = _orientation;
            target._sortMethod = _sortMethod;
            target._header = _header;
            target._fields.Clear();
            foreach (var field in _fields)
            {
                target._fields.Add(new SortField(target, field._index)
                {
                    _order = field._order,
                    _dataOption = field._dataOption,
                    _sortOn = field._sortOn,
                    _sortOnValue = field._sortOnValue
                });
            }
        }

        /// <summary>
        /// Equal fills by their colours as the workbook resolves them.
        /// </summary>
        internal static bool CompareFill(ref Fill a, ref Fill b, Worksheet worksheet)
        {
            return a.IsMatch(worksheet._workbook, ref b);
        }

        /// <summary>
        /// Sorts the rows (or columns) of the range by the fields in order, the first field first; rows whose keys
        /// are all equal keep their order. The header row (column) stays when Header is Yes, or Guess and the
        /// owner's default is Yes.
        /// </summary>
        public void Apply()
        {
            var worksheet = Worksheet;
            var range = Range;
            if (worksheet == null || !range.IsValid() || range.Row < 0 || range.Column < 0)
                throw new InvalidOperationException(Localizer.Exceptions.GetLocalizedText(ExceptionStrings.SORT_RANGE_IS_INVALID));

            bool byRows = _orientation == SortOrientation.Rows;
            var header = _header == YesNoGuess.Guess && _owner != null ? _owner.DefaultSortHeader : _header;
            if (header == YesNoGuess.Yes)
            {
                if (byRows)
                    range.Row++;
                else
                    range.Column++;
            }
            int lineCount = byRows ? range.RowCount : range.ColumnCount;
            int fieldCount = _fields.Count;
            if (lineCount < 2 || fieldCount == 0)
                return;

            var context = worksheet._workbookSet._calcEngine._evaluationContext;
            var keys = new CellValue[fieldCount][];
            var orders = new int[fieldCount];
            for (int k = 0; k < fieldCount; k++)
            {
                var field = _fields[k];
                orders[k] = field._order == SortOrder.Descending ? -1 : 1;
                var key = keys[k] = new CellValue[lineCount];
                if (field._sortOn != SortOn.Value)
                    continue;
                for (int i = 0; i < lineCount; i++)
                {
                    object value = byRows ? worksheet.GetValue(range.Row + i, range.Column + field._index)
                        : worksheet.GetValue(range.Row + field._index, range.Column + i);
                    double number;
                    if (field._dataOption == SortDataOption.TextAsNumbers && value is string text
                        && double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                        value = number;
                    key[i].SetValue(value);
                }
            }

            var comparison = _matchCase ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            IComparer<int> comparer = new CellValueComparer(comparison, orders, context.ExcelDateTimeCompatible, context.Date1904, keys);
            int[] order = new int[lineCount];
            for (int i = 0; i < lineCount; i++)
                order[i] = i;
            Array.Sort(order, comparer);
            int first = 0;
            while (first < lineCount && order[first] == first)
                first++;
            if (first == lineCount)
                return;

            var actionData = worksheet._workbookSet._commandManager.CreateActionData(worksheet,
                range.Row, range.Column, range.Row2, range.Column2, Actions.Sort, 0, this);
            if (worksheet._actionManager.ShouldStopProcessing(ref actionData))
                return;

            // The range is kept on a sheet of its own workbook set, then each line is copied back to its place.
            var scratch = worksheet._workbookSet._factory.GetWorkbookSet(worksheet._workbookSet.Culture)
                ._workbooks.Add(worksheet._workbook.Name)._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
            scratch.RowCount = worksheet.RowCount;
            scratch.ColumnCount = worksheet.ColumnCount;
            worksheet.Copy(range.Row, range.Column, range.Row, range.Column, range.RowCount, range.ColumnCount, ManipulationOptions.All, scratch);
            for (int i = first; i < lineCount; i++)
            {
                if (order[i] == i)
                    continue;
                if (byRows)
                    scratch.Copy(range.Row + order[i], range.Column, range.Row + i, range.Column, 1, range.ColumnCount, ManipulationOptions.All, worksheet);
                else
                    scratch.Copy(range.Row, range.Column + order[i], range.Row, range.Column + i, range.RowCount, 1, ManipulationOptions.All, worksheet);
            }
            actionData.ExecuteFinalize();
        }

        /// <summary>
        /// Compares positions by their values in each key in turn (keys[k][position]), in the order sortOrders[k]
        /// (1 ascending, -1 descending): numbers (dates, times) before text, text before logicals, logicals before
        /// errors; blanks come last in either order.
        /// </summary>
        internal class CellValueComparer : IComparer<int>
        {
            readonly StringComparison _stringComparison;
            readonly int[] _sortOrders;
            readonly bool _lotusCompatible;
            readonly bool _date1904;
            readonly CellValue[][] _keys;

            public CellValueComparer(StringComparison stringComparison, int[] sortOrders, bool lotusCompatible, bool date1904, params CellValue[][] keys)
            {
                _stringComparison = stringComparison;
                _sortOrders = sortOrders;
                _lotusCompatible = lotusCompatible;
                _date1904 = date1904;
                _keys = keys;
            }

            /// <summary>
            /// Equal keys give 0, or with stable the order of the positions.
            /// </summary>
            internal int Compare(int x, int y, bool stable)
            {
                for (int k = 0; k < _keys.Length; k++)
                {
                    int result = CompareValues(ref _keys[k][x], ref _keys[k][y], _sortOrders[k]);
                    if (result != 0)
                        return result;
                }
                return stable ? x.CompareTo(y) : 0;
            }

            int IComparer<int>.Compare(int x, int y)
            {
                return Compare(x, y, true);
            }

            int CompareValues(ref CellValue a, ref CellValue b, int sortOrder)
            {
                int rankA = Rank(ref a), rankB = Rank(ref b);
                if (rankA == 4 || rankB == 4)
                    return rankA == rankB ? 0 : rankA == 4 ? 1 : -1;
                if (rankA != rankB)
                    return (rankA - rankB) * sortOrder;
                int result;
                switch (rankA)
                {
                    case 0:
                        result = ToNumber(ref a).CompareTo(ToNumber(ref b));
                        break;
                    case 1:
                        result = string.Compare(a._text, b._text, _stringComparison);
                        break;
                    case 2:
                        result = a._boolean.CompareTo(b._boolean);
                        break;
                    default:
                        result = 0;
                        break;
                }
                return Math.Sign(result) * sortOrder;
            }

            static int Rank(ref CellValue value)
            {
                switch (value._valueType)
                {
                    case ValueType.Number:
                    case ValueType.DateTime:
                    case ValueType.TimeSpan:
                    case ValueType.Integer:
                        return 0;
                    case ValueType.Text:
                        return 1;
                    case ValueType.Logical:
                        return 2;
                    case ValueType.Error:
                        return 3;
                    default:
                        return 4;
                }
            }

            double ToNumber(ref CellValue value)
            {
                switch (value._valueType)
                {
                    case ValueType.DateTime:
                        return value._date.ToNumber(_date1904, _lotusCompatible);
                    case ValueType.TimeSpan:
                        return value._timeSpan.TotalDays;
                    case ValueType.Integer:
                        return value._integer;
                    default:
                        return value._number;
                }
            }
        }

        #region ISort

        void ISort.Apply() => Apply();

        #endregion
    }

    /// <summary>
    /// One key of a <see cref="Sort"/>.
    /// </summary>
    public sealed class SortField : ISortField
    {
        internal Sort _sort;
        internal int _index;
        internal SortOrder _order;
        internal SortDataOption _dataOption;
        internal SortOn _sortOn;
        internal object _sortOnValue;

        internal SortField(Sort sort, int index)
        {
            _sort = sort;
            _index = index;
        }

        public SortDataOption DataOption { get => _dataOption; set => _dataOption = value; }

        public SortOrder Order { get => _order; set => _order = value; }

        public SortOn SortOn { get => _sortOn; set => _sortOn = value; }

        public object SortOnValue { get => _sortOnValue; set => _sortOnValue = value; }

        /// <summary>
        /// The key's column (row, when sorting columns) in the sort range.
        /// </summary>
        public IRange Key
        {
            get
            {
                var range = _sort.Range;
                var key = _sort.Orientation == SortOrientation.Rows
                    ? new Reference(range.Row, range.Column + _index, range.Row2, range.Column + _index)
                    : new Reference(range.Row + _index, range.Column, range.Row + _index, range.Column2);
                return _sort.Worksheet.Range(key);
            }
        }

        /// <summary>
        /// The field's place in the sort's fields (0 sorts first).
        /// </summary>
        public int Priority
        {
            get => _sort._fields.IndexOf(this);
            set
            {
                var fields = _sort._fields;
                if (value < 0 || value >= fields.Count)
                    throw new ArgumentOutOfRangeException(nameof(value));
                fields.Remove(this);
                fields.Insert(value, this);
            }
        }

        public void Delete()
        {
            _sort._fields.Remove(this);
        }

        public void ModifyKey(int key)
        {
            _index = key;
        }

        public void ModifyKey(Reference key)
        {
            _index = _sort.GetKeyIndex(ref key);
        }

        public void ModifyKey(string key)
        {
            ModifyKey(Sort.ParseReference(key));
        }

        public void ModifyKey(IRange key)
        {
            ModifyKey(new Reference(key.Row, key.Column, key.Row2, key.Column2));
        }

        public void SetIcon(CfIcon cfIcon)
        {
            _sortOn = SortOn.Icon;
            _sortOnValue = cfIcon;
        }
    }

    /// <summary>
    /// The fields of a <see cref="Sort"/>, as <see cref="ISort.SortFields"/> gives them.
    /// </summary>
    internal sealed class SortFieldCollection : ISortFields
    {
        readonly Sort _sort;

        internal SortFieldCollection(Sort sort)
        {
            _sort = sort;
        }

        public int Count => _sort._fields.Count;

        public ISortField this[int index] => _sort._fields[index];

        public void Clear()
        {
            _sort._fields.Clear();
        }

        public ISortField Add(int key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
        {
            return _sort.AddField(key, order, dataOption, sortOn);
        }

        public ISortField Add(Reference key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
        {
            return Add(_sort.GetKeyIndex(ref key), sortOn, order, dataOption);
        }

        public ISortField Add(string key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
        {
            return Add(Sort.ParseReference(key), sortOn, order, dataOption);
        }

        public ISortField Add(IRange key, SortOn sortOn = SortOn.Value, SortOrder order = SortOrder.Ascending, SortDataOption dataOption = SortDataOption.Normal)
        {
            return Add(new Reference(key.Row, key.Column, key.Row2, key.Column2), sortOn, order, dataOption);
        }
    }
}
