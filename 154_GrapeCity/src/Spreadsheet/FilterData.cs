/*
 * Gathers what a column filter needs to show for one column: distinct fills, font colors, icons,
 * texts, date values and primitive cell items, plus flags for blanks, error formats and whether
 * the item cap was reached. The public properties hand out the internal arrays themselves, not
 * copies, so a change made through one is seen by every holder of the same arrays. DateTimeItem
 * pairs a date with the non-general formats it was shown in. PrimitiveItem holds a cell value with
 * its display text and carries two orderings. DateNumberFormatter wraps a formatter so that a date
 * is formatted as its serial number.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents the settings of a filter for the items in a sheet's column.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct FilterData
    {
        /// <summary>
        /// Set only by the internal constructor; an instance made by CreateEmpty or by default
        /// construction leaves it null.
        /// </summary>
        NumberFormatStorage _numberFormatStorage;

        internal Fill[] _fills;
        internal Color[] _textColors;
        internal string[] _texts;
        internal DateTimeItem[] _dateValues;
        /// <summary>
        /// Primitive items as a growable array; their selected and has-data flags travel with each
        /// item.
        /// </summary>
        internal DynamicArray<PrimitiveItem> _primitiveItems;
        internal int _hasDataItemCount;
        internal CfIcon[] _icons;

        /// <summary>
        /// Stays at the enum's default unless assigned; CreateEmpty sets it to -1 instead.
        /// </summary>
        internal FilterDataType _filterDataType;
        internal bool _blankAvailable;
        internal bool _isErrorFormatAvailable;
        internal IFormatter _dateTimeformatter;
        /// <summary>
        /// Backing field of IsMaximumItems, which is the only member here that writes it.
        /// </summary>
        bool _isMaximumItems;

        internal FilterData(NumberFormatStorage numberFormatStorage)
        {
            _numberFormatStorage = numberFormatStorage;
        }

        /// <summary>
        /// Creates an empty filter data.
        /// </summary>
        public static FilterData CreateEmpty()
        {
            // The -1 cast keeps an empty instance apart from a default-constructed one, whose type
            // is the enum's zero value; every other field keeps its default (null arrays, false
            // flags).
            return new FilterData { _filterDataType = (FilterDataType)(-1) };
        }

        /// <summary>
        /// Gets the list of the fills.
        /// </summary>
        public Fill[] Fills => _fills;

        /// <summary>
        /// Gets the list of the font colors.
        /// </summary>
        public Color[] FontColors => _textColors;

        /// <summary>
        /// Gets the list of the icons.
        /// </summary>
        public CfIcon[] Icons => _icons;

        /// <summary>
        /// Gets the list of the texts.
        /// </summary>
        public string[] Texts => _texts;

        /// <summary>
        /// Gets the list of the DateTimeItems.
        /// </summary>
        public DateTimeItem[] DateValues => _dateValues;

        /// <summary>
        /// Gets the type of the filter.
        /// </summary>
        public FilterDataType Type => _filterDataType;

        /// <summary>
        /// Gets whether the list of the items has blank value.
        /// </summary>
        public bool Blanks => _blankAvailable;

        /// <summary>
        /// Gets whether the list of the items has error format value.
        /// </summary>
        public bool ErrorFormat => _isErrorFormatAvailable;

        /// <summary>
        /// Gets DateTime formatter.
        /// </summary>
        public IFormatter DateTimeFormatter => _dateTimeformatter;

        /// <summary>
        /// If it's true, the filter data items have the maximum number of items defined for the Filter data, FilterInternalHelper.MAX_FILTER_ITEM.
        /// </summary>
        public bool IsMaximumItems
        {
            // The readonly accessor lets the getter run on a readonly FilterData without the
            // compiler making a defensive copy of the struct.
            readonly get => _isMaximumItems;
            internal set => _isMaximumItems = value;
        }

        /// <summary>
        /// Represents a value of a DatetTimeItem.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public struct DateTimeItem
        {
            /// <summary>
            /// The serial value of the date, compared and shown through the formatters below.
            /// </summary>
            internal DateTime _dateTime;
            /// <summary>
            /// At most one of _formatter and _formatters is non-null: a single source format goes
            /// to _formatter (or nowhere if it is General), and any other count goes to this array.
            /// </summary>
            internal IFormatter[] _formatters;
            internal IFormatter _formatter;

            internal DateTimeItem(DateTime value, HashSet<IFormatter> formatters)
            {
                _dateTime = value;
                // A set of exactly one format takes the single-formatter path; zero or several
                // formats are copied into the array, so an empty set yields a zero-length array.
                int count = formatters.Count;
                if (count == 1)
                {
                    _formatter = null;
                    _formatters = null;
                    foreach (var format in formatters)
                    {
                        // A lone General format is dropped, leaving both fields null, so
                        // GetFormatters then yields nothing.
                        if (!format.IsGeneral())
                            _formatter = format;
                    }
                }
                else
                {
                    _formatter = null;
                    _formatters = new IFormatter[formatters.Count];
                    formatters.CopyTo(_formatters);
                }
            }

            /// <summary>
            /// Gets the DateTime value of the item.
            /// </summary>
            public DateTime Value => _dateTime;


            /// <summary>
            /// Gets the sequence of the formatters associated with the DateTime value.
            /// </summary>
            public IEnumerable<IFormatter> GetFormatters()
            {
                // Runs lazily as an iterator: the single formatter wins if set, else the array's
                // items are yielded in copy order, else the sequence is empty.
                if (_formatter != null)
                    yield return _formatter;
                else
                    if (_formatters != null)
                {
                    for (int i = 0; i < _formatters.Length; i++)
                    {
                        yield return _formatters[i];
                    }
                }

            }
        }

        /// <summary>
        /// A cell value with its display text; every factory below marks the item as selected, and
        /// hasData is taken as given.
        /// </summary>
        internal struct PrimitiveItem : IComparable<PrimitiveItem>
        {
            public string Text;
            public CellValue Value;

            public bool _isSelected;
            public bool _hasData;

            public static PrimitiveItem Blank(string text, bool hasData)
            {
                // The nested initializer sets only the value type to Empty on the item's
                // CellValue; the text is kept as passed.
                PrimitiveItem item = new PrimitiveItem { Value = { _valueType = ValueType.Empty }, Text = text };
                item._isSelected = true;
                item._hasData = hasData;
                return item;
            }

            public PrimitiveItem(CalcError error, string text, bool hasData)
            {
                Text = text;
                Value = new CellValue(error);
                _isSelected = true;
                _hasData = hasData;
            }
            public PrimitiveItem(bool logical, string text, bool hasData)
            {
                Text = text;
                Value = new CellValue(logical);
                _isSelected = true;
                _hasData = hasData;
            }
            public PrimitiveItem(DateTime dt, string text, bool hasData)
            {
                Text = text;
                Value = new CellValue(dt);
                _isSelected = true;
                _hasData = hasData;
            }
            public PrimitiveItem(TimeSpan ts, string text, bool hasData)
            {
                Text = text;
                Value = new CellValue(ts);
                _isSelected = true;
                _hasData = hasData;
            }
            public PrimitiveItem(double number, string text, bool hasData)
            {
                Text = text;
                Value = new CellValue(number);
                _isSelected = true;
                _hasData = hasData;
            }
            public PrimitiveItem(string text, bool hasData)
            {
                // Text is assigned inside the call, so the value and the display text are the same
                // string.
                Value = new CellValue(Text = text);
                _isSelected = true;
                _hasData = hasData;
            }

            /// <summary>
            /// Orders items as DateTime, then Number, then Text, Logical and Error together, then
            /// Empty. Equal numbers and same-group non-numbers are tie-broken by the culture-aware,
            /// case-insensitive text compare at the end.
            /// </summary>
            public int CompareTo(PrimitiveItem other)
            {
                switch (Value._valueType)
                {
                    case ValueType.Number:
                        switch (other.Value._valueType)
                        {
                            case ValueType.Number:
                                if (Value._number < other.Value._number) return -1;
                                // Equal numbers fall out of both switches to the text compare,
                                // e.g. 5 shown as "5.0" and 5 shown as "5" are ordered by their
                                // texts.
                                if (Value._number == other.Value._number)
                                    break;
                                else
                                    return 1;
                            // A number sorts after any DateTime, the mirror of the DateTime branch
                            // returning -1.
                            case ValueType.DateTime:
                                return 1;
                            default:
                                return -1;
                        }
                        break;
                    case ValueType.DateTime:
                        if (other.Value._valueType == ValueType.DateTime)
                        {
                            // Two DateTime items compare by ticks alone; their texts are never
                            // consulted.
                            long ticks1 = Value.DateTime.Ticks;
                            long ticks2 = other.Value.DateTime.Ticks;
                            if (ticks1 < ticks2) return -1;
                            if (ticks1 == ticks2)
                                return 0;
                            else
                                return 1;
                        }
                        else
                            return -1;
                    // An Empty item reports itself greater than any item, another Empty included,
                    // so blanks sort last.
                    case ValueType.Empty:
                        return 1;

                    case ValueType.Text:
                    case ValueType.Logical:
                    case ValueType.Error:
                        switch (other.Value._valueType)
                        {
                            // Text, Logical and Error come after Number and DateTime and before
                            // Empty; among themselves they are ordered by text alone.
                            case ValueType.Number:
                            case ValueType.DateTime:
                                return 1;
                            case ValueType.Empty:
                                return -1;
                        }
                        break;
                }
                // Case is ignored under the current culture, so "apple" and "Apple" compare as 0.
                return string.Compare(Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
            }

            /// <summary>
            /// A second ordering for mixed values: Number, DateTime, Text, Logical, Error in that
            /// order, each kind ordered within itself by its own value.
            /// </summary>
            internal sealed class MixedSerialValuesComparer : IComparer<PrimitiveItem>
            {
                private bool _date1904;
                private bool _excelDateTimeCompatible;

                /// <summary>
                /// The two date-system flags are only stored by the constructor.
                /// </summary>
                public MixedSerialValuesComparer(bool date1904, bool excelDateTimeCompatible)
                {
                    _date1904 = date1904;
                    _excelDateTimeCompatible = excelDateTimeCompatible;
                }

                public int Compare(PrimitiveItem x, PrimitiveItem other)
                {
                    double d1, d2;
                    // An item of a kind not listed here, such as Empty, has no case and is ordered
                    // by the final text compare alone.
                    switch (x.Value._valueType)
                    {
                        case ValueType.Number:
                            {
                                switch (other.Value._valueType)
                                {
                                    case ValueType.Number:
                                        // Equal numbers break out and are tie-broken by text; a
                                        // number sorts before every other kind.
                                        d1 = x.Value._number;
                                        d2 = other.Value._number;
                                        if (d1 > d2)
                                            return 1;
                                        if (d1 < d2)
                                            return -1;
                                        break;
                                    default:
                                        return -1;
                                }
                            }
                            break;


                        // Dates come after numbers and before text, logical and error items.
                        case ValueType.DateTime:
                            switch (other.Value._valueType)
                            {
                                case ValueType.Number:
                                    return 1;
                                case ValueType.DateTime:
                                    return x.Value._date.CompareTo(other.Value._date);

                                default:
                                    return -1;
                            }

                        // Text items sort after numbers and dates and before logicals, errors and
                        // Empty; two texts go to the final text compare.
                        case ValueType.Text:
                            switch (other.Value._valueType)
                            {
                                case ValueType.Number:
                                case ValueType.DateTime:
                                    return 1;
                                case ValueType.Text:
                                    break;
                                default:
                                    return -1;
                            }
                            break;
                        case ValueType.Logical:
                            switch (other.Value._valueType)
                            {
                                case ValueType.Logical:
                                    // FALSE maps to 0 and TRUE to 1, so FALSE sorts first.
                                    d1 = x.Value._boolean ? 1 : 0;
                                    d2 = other.Value._boolean ? 1 : 0;
                                    if (d1 > d2)
                                        return 1;
                                    if (d1 < d2)
                                        return -1;
                                    return 0;
                                case ValueType.Number:
                                case ValueType.DateTime:
                                case ValueType.Text:
                                    return 1;
                                default:
                                    return -1;
                            }
                        case ValueType.Error:
                            switch (other.Value._valueType)
                            {
                                case ValueType.Error:
                                    // Two errors compare by the difference of their byte codes, so
                                    // the sign follows the code order.
                                    d1 = (byte)x.Value._error;
                                    d2 = (byte)other.Value._error;
                                    return (int)(d1 - d2);
                                case ValueType.Number:
                                case ValueType.DateTime:
                                case ValueType.Text:
                                case ValueType.Logical:
                                    return 1;
                                default:
                                    return -1;
                            }
                    }
                    // Culture-aware and case-insensitive, as in PrimitiveItem.CompareTo.
                    return string.Compare(x.Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
                }
            }
        }

        /// <summary>
        /// To make the comparer for value and text format.
        /// </summary>
        internal sealed class DateNumberFormatter : IFormatter
        {
            /// <summary>
            /// Every call is passed on to this formatter except the date overload of Format and the
            /// three members that return constants.
            /// </summary>
            IFormatter _formatter;

            public DateNumberFormatter(IFormatter formatter)
            {
                _formatter = formatter;
            }
            /// <summary>
            /// Reports a single section and no multiple segments or export customizing, whatever
            /// the wrapped formatter holds.
            /// </summary>
            public bool IsMultipleSegments()
            {
                return false;
            }

            public CultureInfo Culture
            {
                get { return _formatter.Culture; }
            }
            public bool IsExportCustomizable()
            {
                return false;
            }

            public string FormatCode
            {
                get { return _formatter.FormatCode; }
            }

            public int SectionCount
            {
                get { return 1; }
            }

            public bool ContainsDateFormat()
            {
                return _formatter.ContainsDateFormat();
            }

            public bool ContainsPercentage(int section = -1)
            {
                return _formatter.ContainsPercentage(section);
            }

            public bool ContainsTimeFormat()
            {
                return _formatter.ContainsTimeFormat();
            }

            /// <summary>
            /// The date becomes a serial number using the Date1904 and ExcelCompatible bits of
            /// options, and the number overload of the wrapped formatter formats it, so a date and
            /// a number with the same serial give the same text.
            /// </summary>
            public FormatResult Format(DateTime date, FormatOptions options = FormatOptions.None)
            {
                var serial = CalcHelper.ToNumber(date, (options & FormatOptions.Date1904) != 0, (options & FormatOptions.ExcelCompatible) != 0);
                return _formatter.Format(serial, options);
            }

            public FormatResult Format(TimeSpan timeSpan, FormatOptions options = FormatOptions.None)
            {
                return _formatter.Format(timeSpan, options);
            }

            public FormatResult Format(double number, FormatOptions options = FormatOptions.None)
            {
                return _formatter.Format(number, options);
            }

            public FormatResult Format(string text, FormatOptions options = FormatOptions.None)
            {
                return _formatter.Format(text, options);
            }

            public FormatResult Format(bool value, FormatOptions options = FormatOptions.None)
            {
                return _formatter.Format(value, options);
            }

            public FormatResult Format(object obj, FormatOptions options = FormatOptions.None)
            {
                return _formatter.Format(obj, options);
            }

            public bool IsGeneral()
            {
                return _formatter.IsGeneral();
            }

            public bool IsFormattedWithDBNum()
            {
                return _formatter.IsFormattedWithDBNum();
            }

            public bool Parse(string format, NumberFormatConvertMode mode)
            {
                return _formatter.Parse(format, mode);
            }

            public bool ContainsDateTimeFormat()
            {
                return _formatter.ContainsDateTimeFormat();
            }

            public bool ContainsCurrencyFormat(int section = -1)
            {
                return _formatter.ContainsCurrencyFormat(section);
            }

            public bool ContainsNumberFormat(int section = -1)
            {
                return _formatter.ContainsNumberFormat(section);
            }

            public bool ContainsScientificFormat(int section = -1)
            {
                return _formatter.ContainsScientificFormat(section);
            }

            public bool ContainsGroupSeparator(int section = -1)
            {
                return _formatter.ContainsGroupSeparator(section);
            }

            public int GetDecimalPartLength(int section)
            {
                return _formatter.GetDecimalPartLength(section);
            }

            public bool ContainsFraction()
            {
                return _formatter.ContainsFraction();
            }

            public bool IsFormattedColorForNegativeValues()
            {
                return _formatter.IsFormattedColorForNegativeValues();
            }

            public bool IsDateGeneral()
            {
                return _formatter.IsDateGeneral();
            }

            public bool IsFormattedAsNumeric(double number)
            {
                return _formatter.IsFormattedAsNumeric(number);
            }

            public bool IsFormattedAsText(double number)
            {
                return _formatter.IsFormattedAsText(number);
            }

            public bool IsFormattedAsText(object value)
            {
                return _formatter.IsFormattedAsText(value);
            }

            public bool IsFormattedWithParenthesesForPositiveValues()
            {
                return _formatter.IsFormattedWithParenthesesForPositiveValues();
            }

            public object ParseText(string text)
            {
                return _formatter.ParseText(text);
            }
        }
    }
}
