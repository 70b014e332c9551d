/*
 * Decides which rows of one worksheet column an autofilter hides, for conditions based on the
 * column average or on a calendar period relative to today. ApplyInternal picks a lazily created,
 * static "cascadeur" for the filter's type. For the two average types it first stores the column
 * average in the cascadeur's CoreValue. The cascadeur's Apply then has its matcher compute bounds
 * in SetCoreValue, which for most types also writes them back into this filter's _value and
 * _maxValue, and marks every non-matching row in the IndexBitmap. The same filter is read from
 * Biff12 records and spreadsheet XML, written back to XML, and can be turned into a CustomFilter
 * from the stored bounds; most matchers also answer pivot-table values.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
using GrapeCity.Spreadsheet.IO.Biff12;
using GrapeCity.Spreadsheet.IO.OpenXml;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Describes a filter based on a dynamic property such as above/below average or a date period such as January or Quarter(1)
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public partial class DynamicFilter : Filter
    {
        /// <summary>
        /// Reads a dynamic filter record: a 32-bit type code, one flag byte, then two XNum values.
        /// The reads must stay in this order, or every later field lands in the wrong member.
        /// </summary>
        internal void ImportBiff12(IO.Biff12.Biff12RecordVisitor record)
        {
            // Codes 1 and 2 are the average types, and 8 through 39 run through the period types
            // in the same order as the enum cases below. Every other code, including 3 to 7, falls
            // to the default branch.
            var tp = record.ReadInt32();
            switch (tp)
            {
                case 1:
                    _type = DynamicFilterType.AboveAverage;
                    break;
                case 2:
                    _type = DynamicFilterType.BelowAverage;
                    break;

                case 8:
                    _type = DynamicFilterType.Tomorrow;
                    break;
                case 9:
                    _type = DynamicFilterType.Today;
                    break;
                case 10:
                    _type = DynamicFilterType.Yesterday;
                    break;

                case 11:
                    _type = DynamicFilterType.NextWeek;
                    break;
                case 12:
                    _type = DynamicFilterType.ThisWeek;
                    break;
                case 13:
                    _type = DynamicFilterType.LastWeek;
                    break;

                case 14:
                    _type = DynamicFilterType.NextMonth;
                    break;
                case 15:
                    _type = DynamicFilterType.ThisMonth;
                    break;
                case 16:
                    _type = DynamicFilterType.LastMonth;
                    break;

                case 17:
                    _type = DynamicFilterType.NextQuarter;
                    break;
                case 18:
                    _type = DynamicFilterType.ThisQuarter;
                    break;
                case 19:
                    _type = DynamicFilterType.LastQuarter;
                    break;

                case 20:
                    _type = DynamicFilterType.NextYear;
                    break;
                case 21:
                    _type = DynamicFilterType.ThisYear;
                    break;
                case 22:
                    _type = DynamicFilterType.LastYear;
                    break;
                case 23:
                    _type = DynamicFilterType.YearToDate;
                    break;

                case 24:
                    _type = DynamicFilterType.Quarter1;
                    break;
                case 25:
                    _type = DynamicFilterType.Quarter2;
                    break;
                case 26:
                    _type = DynamicFilterType.Quarter3;
                    break;
                case 27:
                    _type = DynamicFilterType.Quarter4;
                    break;

                case 28:
                    _type = DynamicFilterType.January;
                    break;
                case 29:
                    _type = DynamicFilterType.February;
                    break;
                case 30:
                    _type = DynamicFilterType.March;
                    break;
                case 31:
                    _type = DynamicFilterType.April;
                    break;
                case 32:
                    _type = DynamicFilterType.May;
                    break;
                case 33:
                    _type = DynamicFilterType.June;
                    break;
                case 34:
                    _type = DynamicFilterType.July;
                    break;
                case 35:
                    _type = DynamicFilterType.August;
                    break;
                case 36:
                    _type = DynamicFilterType.September;
                    break;
                case 37:
                    _type = DynamicFilterType.October;
                    break;
                case 38:
                    _type = DynamicFilterType.November;
                    break;
                case 39:
                    _type = DynamicFilterType.December;
                    break;

                default:
                    // An unrecognised code is stored as -1. No case in ApplyInternal or
                    // ToCustomFilter matches that value, so it keeps every row and converts to
                    // null.
                    _type = (DynamicFilterType)(-1);
                    break;
            }
            // Read so that the reader sits on the two XNum fields that follow it.
            byte flags = record.ReadByte();
            // Kept as read. For average and relative-period types, the next Apply overwrites both
            // fields through the matcher's SetCoreValue.
            _value = record.ReadXNum();
            _maxValue = record.ReadXNum();
        }

        internal partial class DynamicFilterCascadeur<T> where T : IDynamicFilterMatcher
        {
            /// <summary>
            /// Must stay a field, not a property. The quarter and month getters call SetQuarter and
            /// SetMonth on it, and Apply calls SetCoreValue on it. Through a property each call
            /// would change a returned copy of the struct, and the settings would be lost.
            /// </summary>
            public T Matcher;
            /// <summary>
            /// Written through the out parameter of CalculateThreshold for the two average types
            /// and handed to SetCoreValue. The date matchers ignore it, so it keeps whatever value
            /// the last average filter left there.
            /// </summary>
            public double CoreValue;
            DynamicFilterType FilterType;
            /// <summary>
            /// The matcher starts as the default struct. Quarter and month matchers get their fixed
            /// bounds from the property getter right after construction, and the others get them on
            /// every Apply.
            /// </summary>
            public DynamicFilterCascadeur(DynamicFilterType filterType)
            {
                this.Matcher = default;
                this.FilterType = filterType;
            }

            /// <summary>
            /// Sets the matcher's bounds from CoreValue, then records in filterOutList every row
            /// from row to row2 of the column that the matcher does not accept. Only numbers and
            /// dates can match; a number needs a date format when the matcher requires one.
            /// </summary>
            public void Apply(Worksheet worksheet, DynamicFilter filter, int column, int row, int row2, IndexBitmap filterOutList)
            {
                // This must run before the scan. It recomputes the bounds on each call, so a Today
                // filter re-applied the next day moves with the clock. For most matchers it also
                // stores the bounds on the filter, which ToCustomFilter and ExportExcel later
                // read.
                Matcher.SetCoreValue(worksheet, CoreValue, filter);
                ColumnDataJumper columnJumper = new ColumnDataJumper();
                // Init is called with the same column as first and last column, so the scan visits
                // exactly one column between row and row2.
                if (columnJumper.Init(worksheet, column, column, row, row2, false, true) == null)
                {
                    // No cell holds a value, so no row matches.
                    filterOutList.Fill(row, row2);
                    return;
                }
                // Read once outside the loop, because the answer is fixed for the matcher and does
                // not depend on the row.
                bool requireDateTimeFormat = Matcher.RequireDateTimeFormat();
                // Starts with every row in range kept, and afterwards only sets rows that fail.
                // Any row not covered by a block the jumper returns stays kept.
                filterOutList.Clear(row, row2);
                while (columnJumper.MoveNextBlock())
                {
                    // A whole run of empty cells is hidden in one call, without reading each
                    // value.
                    if (columnJumper.DataType == ColumnData.DataType.Empty)
                    {
                        filterOutList.Fill(columnJumper.RowIndex, columnJumper.RowIndex2);
                        continue;
                    }
                    for (int r = columnJumper.RowIndex; r <= columnJumper.RowIndex2; r++)
                    {
                        // GetValue returns the cell's stored value, so a number formatted as a
                        // date arrives as a number, not as a DateTime.
                        object value = columnJumper.GetValue(r);
                        bool matched = false;
                        // DateTime values go straight to the DateTime overload, which never
                        // consults the cell format.
                        if (value is DateTime dateTime)
                        {
                            matched = Matcher.IsMatched(worksheet, dateTime);
                        }
                        else if (value != null && !value.GetType().IsEnum && System.Type.GetTypeCode(value.GetType()) >= TypeCode.SByte && System.Type.GetTypeCode(value.GetType()) <= TypeCode.Decimal)
                        {
                            // Here the value is a non-enum numeric type: the TypeCode range SByte
                            // through Decimal covers integer and floating types and leaves out
                            // Boolean, Char, DateTime and String. Enums are excluded first because
                            // GetTypeCode reports their underlying integer type. When the matcher
                            // requires a date format, the number counts only if its cell's
                            // formatter contains a date format. So 45000 in a General cell never
                            // matches Today, but the same number shown as a date can.
                            matched = (!requireDateTimeFormat || worksheet.GetCellFormatter(r, column).ContainsDateFormat()) && Matcher.IsMatched(worksheet, Convert.ToDouble(value));
                        }
                        // Strings, booleans, null and any other non-numeric value leave matched
                        // false, so those rows are hidden.
                        if (!matched)
                            filterOutList.Set(r);
                    }
                }
                // The jumper reports whether it read through data binding, and in that case the
                // interned strings of the column data are released once the scan ends.
                if (columnJumper._isUsedDataBinding)
                    columnJumper.ColumnData.ReleaseInternedStrings();
            }
        }

        /// <summary>
        /// Keeps rows strictly greater than the column average that ApplyInternal put in CoreValue.
        /// Example: values 2, 4 and 9 average 5, so only 9 is kept, and a cell holding exactly 5
        /// would be hidden.
        /// </summary>
        struct AboveAverageMatcher : IDynamicFilterMatcher
        {
            private double threshold;
            public AboveAverageMatcher(double threshold) { this.threshold = threshold; }
            /// <summary>
            /// Stores the threshold both in the matcher and in filter._value, so that
            /// ToCustomFilter and ExportExcel see the average used by the last Apply.
            /// </summary>
            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter) { filter._value = this.threshold = value; }
            public bool IsMatched(Worksheet worksheet, double value) { return value > this.threshold; }
            /// <summary>
            /// A DateTime cell is turned into a serial number using the workbook's 1904 and
            /// Lotus-compatibility flags, so dates and plain numbers are compared with the average
            /// on one scale.
            /// </summary>
            public bool IsMatched(Worksheet worksheet, DateTime value) { return CalcHelper.ToNumber(value, worksheet.Date1904, worksheet.LotusCompatible) > this.threshold; }
            /// <summary>
            /// Plain numbers take part without any date format.
            /// </summary>
            public bool RequireDateTimeFormat() { return false; }
        }

        /// <summary>
        /// Built on first use and then reused by every DynamicFilter. Its Matcher and CoreValue
        /// therefore hold the state of the most recent Apply of this type.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<AboveAverageMatcher> AboveAverageFilterCascadeur
        {
            get
            {
                if (aboveAverageCascadeur == null)
                {
                    aboveAverageCascadeur = new DynamicFilterCascadeur<AboveAverageMatcher>(DynamicFilterType.AboveAverage);
                }
                return aboveAverageCascadeur;
            }
        }

        /// <summary>
        /// Mirrors AboveAverageMatcher with a strict less-than. With values 2, 4 and 9 (average 5),
        /// it keeps 2 and 4.
        /// </summary>
        struct BelowAverageMatcher : IDynamicFilterMatcher
        {
            private double threshold;
            public BelowAverageMatcher(double threshold) { this.threshold = threshold; }
            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter) { filter._value = this.threshold = value; }
            public bool IsMatched(Worksheet worksheet, double value) { return value < this.threshold; }
            /// <summary>
            /// Same serial conversion as in AboveAverageMatcher, with the comparison reversed.
            /// </summary>
            public bool IsMatched(Worksheet worksheet, DateTime value) { return CalcHelper.ToNumber(value, worksheet.Date1904, worksheet.LotusCompatible) < this.threshold; }
            public bool RequireDateTimeFormat() { return false; }
        }

        static DynamicFilter.DynamicFilterCascadeur<BelowAverageMatcher> BelowAverageFilterCascadeur
        {
            get
            {
                if (belowAverageCascadeur == null)
                {
                    belowAverageCascadeur = new DynamicFilterCascadeur<BelowAverageMatcher>(DynamicFilterType.BelowAverage);
                }
                return belowAverageCascadeur;
            }
        }

        /// <summary>
        /// Lazily created like the other getters, but internal, so code outside this class can also
        /// reach the shared Today cascadeur.
        /// </summary>
        internal static DynamicFilter.DynamicFilterCascadeur<TodayMatcher> TodayFilterCascadeur
        {
            get
            {
                if (todayCascadeur == null)
                {
                    todayCascadeur = new DynamicFilterCascadeur<TodayMatcher>(DynamicFilterType.Today);
                }
                return todayCascadeur;
            }
        }

        /// <summary>
        /// Matches the half-open span from the start of today up to, but not including, the start
        /// of tomorrow. Bounds are kept twice, as serial numbers for numeric cells and as DateTime
        /// for date cells, and SetCoreValue keeps both pairs in step.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct TodayMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            /// <summary>
            /// Builds a matcher from serial bounds directly. FromOADate reads them as OLE
            /// Automation dates, without any worksheet's 1904 setting. A later SetCoreValue
            /// replaces all four fields with bounds for the current day.
            /// </summary>
            public TodayMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                // Example: if today's serial is 100, then 100 and 100.75 (an evening time) match,
                // while 99.99 and 101 do not.
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                // Any time of day within today matches, because the upper bound is tomorrow at
                // midnight and is excluded.
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // DateTime.Today is the local date with the time at midnight, so the span starts
                // at the day boundary.
                var date = DateTime.Today;
                // The assignment inside the call also sets minDateInclusive. ToNumber applies the
                // workbook's date system, so the serial matches how this worksheet stores dates.
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                // One day is 1.0 in serial units, so the numeric upper bound is simply the next
                // integer day.
                maxExclusive = minInclusive + 1;

                // The null check lets the matcher be set up without a DynamicFilter to write back
                // to.
                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }

                // The DateTime upper bound is derived from the DateTime lower bound, not from the
                // serial, so both representations cover the same day.
                maxDateExclusive = minDateInclusive.AddDays(1);
            }

            /// <summary>
            /// Copies the current bounds into the filter, as SetCoreValue does when given a
            /// non-null filter, without recomputing them from the clock.
            /// </summary>
            public void UpdateDynamicFilterValues(DynamicFilter filter)
            {
                filter._maxValue = maxExclusive;
                filter._value = minInclusive;
            }

            public bool RequireDateTimeFormat()
            {
                // Numbers match only in cells with a date format, so an ordinary number that
                // happens to equal today's serial is not treated as a date.
                return true;
            }

            /// <summary>
            /// Answers the pivot-table interface with the same bounds. Number values use the serial
            /// pair, DateTime values use the DateTime pair, and any other value type never matches.
            /// </summary>
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch(checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        var number = checkingValue.Number;
                        return minInclusive <= number && number < maxExclusive;
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        return minDateInclusive <= dateTime && dateTime < maxDateExclusive;
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<YesterdayMatcher> YesterdayFilterCascadeur
        {
            get
            {
                if (yesterdayCascadeur == null)
                {
                    yesterdayCascadeur = new DynamicFilterCascadeur<YesterdayMatcher>(DynamicFilterType.Yesterday);
                }
                return yesterdayCascadeur;
            }
        }

        /// <summary>
        /// Like TodayMatcher, but the one-day span is shifted back one day.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct YesterdayMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public YesterdayMatcher(double minValInclusive, double maxValExclusive) 
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }

            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Yesterday at midnight. Example: with today at serial 100, the span is 99
                // inclusive to 100 exclusive.
                var date = DateTime.Today.AddDays(-1);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 1;

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }

                maxDateExclusive = minDateInclusive.AddDays(1);
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }

            /// <summary>
            /// Delegates to the struct's own overloads, so pivot values and cells are judged by
            /// identical comparisons.
            /// </summary>
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch(checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<TomorrowMatcher> TomorrowFilterCascadeur
        {
            get
            {
                if (tomorrowCascadeur == null)
                {
                    tomorrowCascadeur = new DynamicFilterCascadeur<TomorrowMatcher>(DynamicFilterType.Tomorrow);
                }
                return tomorrowCascadeur;
            }
        }


        /// <summary>
        /// Like TodayMatcher, but the one-day span starts at tomorrow's midnight.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct TomorrowMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;

            public TomorrowMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Example: with today at serial 100, the span is 101 inclusive to 102 exclusive.
                var date = DateTime.Today.AddDays(1);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 1;

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }

                maxDateExclusive = minDateInclusive.AddDays(1);
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch(checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        var number = checkingValue.Number;
                        return minInclusive <= number && number < maxExclusive;
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        return minDateInclusive <= dateTime && dateTime < maxDateExclusive;
                    default:
                        return false;
                }
            }
        }


        internal static DynamicFilter.DynamicFilterCascadeur<Last7DaysMatcher> Last7DaysFilterCascadeur
        {
            get
            {
                if (last7DaysCascadeur == null)
                {
                    last7DaysCascadeur = new DynamicFilterCascadeur<Last7DaysMatcher>((DynamicFilterType)34);
                }
                return last7DaysCascadeur;
            }
        }


        /// <summary>
        /// Matches a seven-day window that ends with today. The window starts six days back, so
        /// today itself is included.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct Last7DaysMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;

            public Last7DaysMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Example: with today at serial 100, the lower bound is 94 and the upper bound
                // 101, which keeps days 94 through 100, seven in all.
                var date = DateTime.Today.AddDays(-6);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 7;

                // The DateTime bound is advanced by the same seven days as the serial bound, so
                // both representations describe the same window.
                maxDateExclusive = minDateInclusive.AddDays(7);

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<LastWeekMatcher> LastWeekFilterCascadeur
        {
            get
            {
                if (lastWeekCascadeur == null)
                {
                    lastWeekCascadeur = new DynamicFilterCascadeur<LastWeekMatcher>(DynamicFilterType.LastWeek);
                }
                return lastWeekCascadeur;
            }
        }

        /// <summary>
        /// Matches the full seven-day week just before the current one, starting on the date that
        /// SpreadsheetHelper.GetFirstDateOfWeek returns for today.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct LastWeekMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;

            public LastWeekMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Example: if the current week starts at serial 100, last week is 93 inclusive to
                // 100 exclusive.
                var date = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today).AddDays(-7);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 7;

                maxDateExclusive = minDateInclusive.AddDays(7);

                if(filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<ThisWeekMatcher> ThisWeekFilterCascadeur
        {
            get
            {
                if (thisWeekCascadeur == null)
                {
                    thisWeekCascadeur = new DynamicFilterCascadeur<ThisWeekMatcher>(DynamicFilterType.ThisWeek);
                }
                return thisWeekCascadeur;
            }
        }

        /// <summary>
        /// Matches the current seven-day week, from the first day that GetFirstDateOfWeek returns
        /// for today. Past and future days of that week both match.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct ThisWeekMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;

            public ThisWeekMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // The week start depends only on today's date, so the span is the same on every
                // day of one week.
                var date = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 7;

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }

                maxDateExclusive = minDateInclusive.AddDays(7);
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        var number = checkingValue.Number;
                        return IsMatched(worksheet, number);
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        return IsMatched(worksheet, dateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<NextWeekMatcher> NextWeekFilterCascadeur
        {
            get
            {
                if (nextWeekCascadeur == null)
                {
                    nextWeekCascadeur = new DynamicFilterCascadeur<NextWeekMatcher>(DynamicFilterType.NextWeek);
                }
                return nextWeekCascadeur;
            }
        }

        /// <summary>
        /// Matches the seven-day week after the current one.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct NextWeekMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;

            public NextWeekMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Example: if the current week starts at serial 100, next week is 107 inclusive to
                // 114 exclusive.
                var date = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today).AddDays(7);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, worksheet.Date1904, worksheet.LotusCompatible);
                maxExclusive = minInclusive + 7;

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }

                maxDateExclusive = minDateInclusive.AddDays(7);
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        var number = checkingValue.Number;
                        return IsMatched(worksheet, number);
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        return IsMatched(worksheet, dateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<LastMonthMatcher> LastMonthFilterCascadeur
        {
            get
            {
                if (lastMonthCascadeur == null)
                {
                    lastMonthCascadeur = new DynamicFilterCascadeur<LastMonthMatcher>(DynamicFilterType.LastMonth);
                }
                return lastMonthCascadeur;
            }
        }

        /// <summary>
        /// Matches every day of the previous calendar month, whatever its length.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct LastMonthMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public LastMonthMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                // Both flags are read once, because both bounds are converted with them.
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // The current month's first day minus one month. AddMonths on a first-of-month
                // date never has to clamp the day, so the result is always the previous month's
                // first day, and in January it goes back to December of the year before.
                var date = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today).AddMonths(-1);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat);
                // The upper bound is converted from a date rather than found by adding a fixed
                // count, because months differ in length. Example: if last month was February in a
                // non-leap year, the serial bounds are 28 apart, and for a 31-day month they are
                // 31 apart.
                maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(1), is1904, compat);

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<ThisMonthMatcher> ThisMonthFilterCascadeur
        {
            get
            {
                if (thisMonthCascadeur == null)
                {
                    thisMonthCascadeur = new DynamicFilterCascadeur<ThisMonthMatcher>(DynamicFilterType.ThisMonth);
                }
                return thisMonthCascadeur;
            }
        }

        /// <summary>
        /// Matches every day of the current calendar month, from its first day up to the first day
        /// of the next month, exclusive.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct ThisMonthMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public ThisMonthMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // The month start depends only on today's month, so the span is the same on every
                // day of that month.
                var date = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat);
                maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(1), is1904, compat);

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        internal static DynamicFilter.DynamicFilterCascadeur<NextMonthMatcher> NextMonthFilterCascadeur
        {
            get
            {
                if (nextMonthCascadeur == null)
                {
                    nextMonthCascadeur = new DynamicFilterCascadeur<NextMonthMatcher>(DynamicFilterType.NextMonth);
                }
                return nextMonthCascadeur;
            }
        }

        /// <summary>
        /// Matches every day of the month after the current one.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct NextMonthMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public NextMonthMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // In December, adding one month rolls over to January of the following year, and
                // the next AddMonths gives its end.
                var date = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today).AddMonths(1);
                minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat);
                maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(1), is1904, compat);

                if (filter != null)
                {
                    filter._value = minInclusive;
                    filter._maxValue = maxExclusive;
                }
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<LastQuarterMatcher> LastQuarterFilterCascadeur
        {
            get
            {
                if (lastQuarterCascadeur == null)
                {
                    lastQuarterCascadeur = new DynamicFilterCascadeur<LastQuarterMatcher>(DynamicFilterType.LastQuarter);
                }
                return lastQuarterCascadeur;
            }
        }

        /// <summary>
        /// Matches the three months before the current quarter, as a half-open span from that
        /// quarter's first day.
        /// </summary>
        internal struct LastQuarterMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public LastQuarterMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // The first day of the current quarter minus three months. In the first quarter
                // this reaches October of the previous year.
                var date = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today).AddMonths(-3);
                // Unlike the day, week and month matchers, this writes the bounds into the filter
                // on every call with no null check on filter.
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat));
                // Three months from the start gives the exclusive end, so quarters of 90, 91 or 92
                // days are measured exactly by date arithmetic.
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(3), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<ThisQuarterMatcher> ThisQuarterFilterCascadeur
        {
            get
            {
                if (thisQuarterCascadeur == null)
                {
                    thisQuarterCascadeur = new DynamicFilterCascadeur<ThisQuarterMatcher>(DynamicFilterType.ThisQuarter);
                }
                return thisQuarterCascadeur;
            }
        }

        /// <summary>
        /// Matches the current calendar quarter, from its first day up to the first day of the next
        /// quarter, exclusive.
        /// </summary>
        internal struct ThisQuarterMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public ThisQuarterMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // Example: on any day from April through June the span is the first of April up to
                // the first of July, exclusive.
                var date = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today);
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat));
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(3), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<NextQuarterMatcher> NextQuarterFilterCascadeur
        {
            get
            {
                if (nextQuarterCascadeur == null)
                {
                    nextQuarterCascadeur = new DynamicFilterCascadeur<NextQuarterMatcher>(DynamicFilterType.NextQuarter);
                }
                return nextQuarterCascadeur;
            }
        }

        /// <summary>
        /// Matches the quarter after the current one. From the fourth quarter it rolls into January
        /// of the next year.
        /// </summary>
        internal struct NextQuarterMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public NextQuarterMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                var date = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today).AddMonths(3);
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat));
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddMonths(3), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<LastYearMatcher> LastYearFilterCascadeur
        {
            get
            {
                if (lastYearCascadeur == null)
                {
                    lastYearCascadeur = new DynamicFilterCascadeur<LastYearMatcher>(DynamicFilterType.LastYear);
                }
                return lastYearCascadeur;
            }
        }

        /// <summary>
        /// Matches the whole previous calendar year, from its first day up to the first day of the
        /// current year, exclusive.
        /// </summary>
        internal struct LastYearMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public LastYearMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // The current year's first day minus one year. Converting both ends through
                // ToNumber gives a span of 365 or 366 serial days as the calendar requires.
                var date = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today).AddYears(-1);
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat));
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddYears(1), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<ThisYearMatcher> ThisYearFilterCascadeur
        {
            get
            {
                if (thisYearCascadeur == null)
                {
                    thisYearCascadeur = new DynamicFilterCascadeur<ThisYearMatcher>(DynamicFilterType.ThisYear);
                }
                return thisYearCascadeur;
            }
        }

        /// <summary>
        /// Matches the whole current calendar year, including days later than today.
        /// </summary>
        internal struct ThisYearMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public ThisYearMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // The lower bound is the first day of today's year. Both bounds are written into
                // the filter on every call.
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today), is1904, compat));
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddYears(1), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<NextYearMatcher> NextYearFilterCascadeur
        {
            get
            {
                if (nextYearCascadeur == null)
                {
                    nextYearCascadeur = new DynamicFilterCascadeur<NextYearMatcher>(DynamicFilterType.NextYear);
                }
                return nextYearCascadeur;
            }
        }

        /// <summary>
        /// Matches the whole next calendar year.
        /// </summary>
        internal struct NextYearMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public NextYearMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                var date = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today).AddYears(1);
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = date, is1904, compat));
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = minDateInclusive.AddYears(1), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<YearToDateMatcher> YearToDateFilterCascadeur
        {
            get
            {
                if (yearToDateCascadeur == null)
                {
                    yearToDateCascadeur = new DynamicFilterCascadeur<YearToDateMatcher>(DynamicFilterType.YearToDate);
                }
                return yearToDateCascadeur;
            }
        }

        /// <summary>
        /// Matches from the first day of the current year through the end of today. Unlike
        /// ThisYearMatcher, later days of the year do not match.
        /// </summary>
        internal struct YearToDateMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private double minInclusive;
            private double maxExclusive;
            private DateTime minDateInclusive;
            private DateTime maxDateExclusive;
            public YearToDateMatcher(double minValInclusive, double maxValExclusive)
            {
                minInclusive = minValInclusive;
                maxExclusive = maxValExclusive;

                minDateInclusive = DateTime.FromOADate(minValInclusive);
                maxDateExclusive = DateTime.FromOADate(maxValExclusive);
            }
            public bool IsMatched(Worksheet worksheet, double value)
            {
                return minInclusive <= value && value < maxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return minDateInclusive <= value && value < maxDateExclusive;
            }

            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
                var compat = worksheet.LotusCompatible;
                var is1904 = worksheet.Date1904;
                // Today at midnight. It gives both the year used for the lower bound and, plus one
                // day, the exclusive upper bound.
                var date = DateTime.Today;
                filter._value = (minInclusive = CalcHelper.ToNumber(minDateInclusive = SpreadsheetHelper.GetFirstDateOfYear(date), is1904, compat));
                // Ending at tomorrow's midnight keeps any time of day on today. Example: with
                // today at serial 100 and the year starting at 60, the span is 60 inclusive to 101
                // exclusive.
                filter._maxValue = (maxExclusive = CalcHelper.ToNumber(maxDateExclusive = date.AddDays(1), is1904, compat));
            }
            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        return IsMatched(worksheet, checkingValue.DateTime);
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The quarter is fixed once here, when the shared cascadeur is created. SetCoreValue does
        /// nothing for this matcher, so the setting is never reset.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<SpecifiedQuarterMatcher> Quarter1FilterCascadeur
        {
            get
            {
                if (quarter1Cascadeur == null)
                {
                    quarter1Cascadeur = new DynamicFilterCascadeur<SpecifiedQuarterMatcher>(DynamicFilterType.Quarter1);
                    // This changes the Matcher field inside the cascadeur in place, which works
                    // only because Matcher is a field and not a property.
                    quarter1Cascadeur.Matcher.SetQuarter(1);
                }
                return quarter1Cascadeur;
            }
        }

        /// <summary>
        /// Same pattern as Quarter1FilterCascadeur, for months four to six.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<SpecifiedQuarterMatcher> Quarter2FilterCascadeur
        {
            get
            {
                if (quarter2Cascadeur == null)
                {
                    quarter2Cascadeur = new DynamicFilterCascadeur<SpecifiedQuarterMatcher>(DynamicFilterType.Quarter2);
                    quarter2Cascadeur.Matcher.SetQuarter(2);
                }
                return quarter2Cascadeur;
            }
        }

        /// <summary>
        /// Same pattern, for months seven to nine.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<SpecifiedQuarterMatcher> Quarter3FilterCascadeur
        {
            get
            {
                if (quarter3Cascadeur == null)
                {
                    quarter3Cascadeur = new DynamicFilterCascadeur<SpecifiedQuarterMatcher>(DynamicFilterType.Quarter3);
                    quarter3Cascadeur.Matcher.SetQuarter(3);
                }
                return quarter3Cascadeur;
            }
        }

        /// <summary>
        /// Same pattern, for months ten to twelve.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<SpecifiedQuarterMatcher> Quarter4FilterCascadeur
        {
            get
            {
                if (quarter4Cascadeur == null)
                {
                    quarter4Cascadeur = new DynamicFilterCascadeur<SpecifiedQuarterMatcher>(DynamicFilterType.Quarter4);
                    quarter4Cascadeur.Matcher.SetQuarter(4);
                }
                return quarter4Cascadeur;
            }
        }

        /// <summary>
        /// Matches by month number alone, so the same quarter of any year matches. There is no date
        /// range here and nothing is written back to the filter.
        /// </summary>
        internal struct SpecifiedQuarterMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private int MinExclusive;
            private int MaxExclusive;

            /// <summary>
            /// Both bounds are exclusive. Example: quarter 2 sets 3 and 7, so months 4, 5 and 6
            /// pass the test 3 &lt; month &lt; 7. Any argument other than 1, 2 or 3 selects the
            /// fourth quarter.
            /// </summary>
            public void SetQuarter(int quarter)
            {
                switch (quarter)
                {
                    case 1:
                        MinExclusive = 0;
                        MaxExclusive = 4;
                        break;
                    case 2:
                        MinExclusive = 3;
                        MaxExclusive = 7;
                        break;
                    case 3:
                        MinExclusive = 6;
                        MaxExclusive = 10;
                        break;
                    default:
                        MinExclusive = 9;
                        MaxExclusive = 13;
                        break;
                }
            }

            public bool IsMatched(Worksheet worksheet, double value)
            {
                // Numbers are turned into dates with the workbook's 1904 and Lotus flags, so the
                // month matches what the cell would display.
                var month = CalcHelper.ToDate(value, worksheet.Date1904, worksheet.LotusCompatible).Month;
                return MinExclusive < month && month < MaxExclusive;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                // A DateTime cell needs no conversion; its Month property is used directly.
                var month = value.Month;
                return MinExclusive < month && month < MaxExclusive;
            }

            /// <summary>
            /// Deliberately empty, because the quarter does not depend on today. The filter's
            /// _value and _maxValue are left as they are.
            /// </summary>
            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
            }

            public bool RequireDateTimeFormat()
            {
                // As with the relative periods, numbers count only when their cell has a date
                // format.
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        // For dates before 1900, the month is not read from the DateTime. The date
                        // goes through its OLE Automation serial, and the calc engine's evaluation
                        // context gives the month.
                        if (dateTime.Year < 1900)
                        {
                            var value = dateTime.ToOADate();
                            // The evaluation context is shared by the worksheet's whole workbook
                            // set, so its Month is the same routine that formulas use.
                            var evalContext = worksheet._workbookSet._calcEngine._evaluationContext;
                            var month = evalContext.Month(value);
                            return MinExclusive < month && month < MaxExclusive;
                        }
                        else
                        {
                            return IsMatched(worksheet, dateTime);
                        }
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The month is fixed once when the shared cascadeur is created, as with the quarter
        /// getters. The eleven getters that follow differ only in the month number and type.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> JanuaryFilterCascadeur
        {
            get
            {
                if (januaryCascadeur == null)
                {
                    januaryCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.January);
                    // Like SetQuarter above, this changes the Matcher field in place, which works
                    // only because Matcher is a field.
                    januaryCascadeur.Matcher.SetMonth(1);
                }
                return januaryCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> FebruaryFilterCascadeur
        {
            get
            {
                if (februaryCascadeur == null)
                {
                    februaryCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.February);
                    februaryCascadeur.Matcher.SetMonth(2);
                }
                return februaryCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> MarchFilterCascadeur
        {
            get
            {
                if (marchCascadeur == null)
                {
                    marchCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.March);
                    marchCascadeur.Matcher.SetMonth(3);
                }
                return marchCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> AprilFilterCascadeur
        {
            get
            {
                if (aprilCascadeur == null)
                {
                    aprilCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.April);
                    aprilCascadeur.Matcher.SetMonth(4);
                }
                return aprilCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> MayFilterCascadeur
        {
            get
            {
                if (mayCascadeur == null)
                {
                    mayCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.May);
                    mayCascadeur.Matcher.SetMonth(5);
                }
                return mayCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> JuneFilterCascadeur
        {
            get
            {
                if (juneCascadeur == null)
                {
                    juneCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.June);
                    juneCascadeur.Matcher.SetMonth(6);
                }
                return juneCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> JulyFilterCascadeur
        {
            get
            {
                if (julyCascadeur == null)
                {
                    julyCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.July);
                    julyCascadeur.Matcher.SetMonth(7);
                }
                return julyCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> AugustFilterCascadeur
        {
            get
            {
                if (augustCascadeur == null)
                {
                    augustCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.August);
                    augustCascadeur.Matcher.SetMonth(8);
                }
                return augustCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> SeptemberFilterCascadeur
        {
            get
            {
                if (septemberCascadeur == null)
                {
                    septemberCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.September);
                    septemberCascadeur.Matcher.SetMonth(9);
                }
                return septemberCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> OctoberFilterCascadeur
        {
            get
            {
                if (octoberCascadeur == null)
                {
                    octoberCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.October);
                    octoberCascadeur.Matcher.SetMonth(10);
                }
                return octoberCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> NovemberFilterCascadeur
        {
            get
            {
                if (novemberCascadeur == null)
                {
                    novemberCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.November);
                    novemberCascadeur.Matcher.SetMonth(11);
                }
                return novemberCascadeur;
            }
        }

        static DynamicFilter.DynamicFilterCascadeur<SpecifiedMonthMatcher> DecemberFilterCascadeur
        {
            get
            {
                if (decemberCascadeur == null)
                {
                    decemberCascadeur = new DynamicFilterCascadeur<SpecifiedMonthMatcher>(DynamicFilterType.December);
                    decemberCascadeur.Matcher.SetMonth(12);
                }
                return decemberCascadeur;
            }
        }

        /// <summary>
        /// Keeps values whose month number equals the configured month, in any year. Example: with
        /// Month set to 3, a serial or DateTime in March of any year matches.
        /// </summary>
        internal struct SpecifiedMonthMatcher : IDynamicFilterMatcher, IPivotTableFilterMatcher
        {
            private int Month;

            public void SetMonth(int month)
            {
                Month = month;
            }

            public bool IsMatched(Worksheet worksheet, double value)
            {
                // Numbers are read as dates with the worksheet's date system before their month is
                // taken, so the same serial can fall in a different month under the 1904 system.
                var date = CalcHelper.ToDate(value, worksheet.Date1904, worksheet.LotusCompatible);
                return date.Month == Month;
            }

            public bool IsMatched(Worksheet worksheet, DateTime value)
            {
                return value.Month == Month;
            }

            /// <summary>
            /// Empty for the same reason as in SpecifiedQuarterMatcher: the month does not depend
            /// on today, and the filter's stored values are left alone.
            /// </summary>
            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter)
            {
            }

            public bool RequireDateTimeFormat()
            {
                return true;
            }
            bool IPivotTableFilterMatcher.IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet)
            {
                switch (checkingValue.Type)
                {
                    case PivotTables.PivotValueType.Number:
                        return IsMatched(worksheet, checkingValue.Number);
                    case PivotTables.PivotValueType.DateTime:
                        var dateTime = checkingValue.DateTime;
                        // Pre-1900 dates are handled as in SpecifiedQuarterMatcher: the month
                        // comes from the evaluation context, working from the serial.
                        if (dateTime.Year < 1900)
                        {
                            var value = dateTime.ToOADate();
                            var evalContext = worksheet._workbookSet._calcEngine._evaluationContext;
                            return Month == evalContext.Month(value);
                        }
                        else
                        {
                            return IsMatched(worksheet, dateTime);
                        }
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// The contract that DynamicFilterCascadeur.Apply relies on. SetCoreValue is called once
        /// per Apply before any IsMatched call, and RequireDateTimeFormat decides whether numeric
        /// cells need a date format to be tested at all.
        /// </summary>
        internal interface IDynamicFilterMatcher
        {
            bool IsMatched(Worksheet worksheet, DateTime value);
            bool IsMatched(Worksheet worksheet, double value);
            /// <summary>
            /// value is the cascadeur's CoreValue. The average matchers use it as their threshold,
            /// and the others ignore it.
            /// </summary>
            void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter);
            bool RequireDateTimeFormat();
        }
        /// <summary>
        /// Accepts every value and needs no date format, so with it only non-numeric cells would be
        /// hidden.
        /// </summary>
        struct AlwaysMatcher : IDynamicFilterMatcher
        {
            public bool IsMatched(Worksheet worksheet, double value) { return true; }
            public bool IsMatched(Worksheet worksheet, DateTime value) { return true; }
            public void SetCoreValue(Worksheet worksheet, double value, DynamicFilter filter) { }
            public bool RequireDateTimeFormat() { return false; }
        }
        /// <summary>
        /// Lets pivot-table filtering reuse the date matchers on pivot values, with the same bounds
        /// that SetCoreValue computed.
        /// </summary>
        internal interface IPivotTableFilterMatcher
        {
            bool IsMatched(PivotTables.PivotValue checkingValue, Worksheet worksheet);
        }

        /// <summary>
        /// XML type tokens indexed by the enum's numeric value: 34 entries covering the averages,
        /// the relative periods, Q1 to Q4 and M1 to M12. ExportExcel reads it, and any entry moved
        /// here changes what every later enum value is written as.
        /// </summary>
        private static string[] dynamicFilterTypeNames = new[]
        {
            "aboveAverage", "belowAverage", "tomorrow", "today", "yesterday",
            "nextWeek", "thisWeek", "lastWeek", "nextMonth", "thisMonth", "lastMonth", "nextQuarter", "thisQuarter", "lastQuarter", "nextYear", "thisYear", "lastYear", "yearToDate",
            "Q1", "Q2", "Q3", "Q4", "M1", "M2", "M3", "M4", "M5", "M6", "M7", "M8", "M9", "M10", "M11", "M12"
        };
        /// <summary>
        /// One static cascadeur per filter type, each created by its getter on first use and shared
        /// by every DynamicFilter. Each keeps the matcher bounds and CoreValue of its last Apply.
        /// </summary>
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.AboveAverageMatcher> aboveAverageCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.BelowAverageMatcher> belowAverageCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.TodayMatcher> todayCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.YesterdayMatcher> yesterdayCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.TomorrowMatcher> tomorrowCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.Last7DaysMatcher> last7DaysCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.LastWeekMatcher> lastWeekCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.ThisWeekMatcher> thisWeekCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.NextWeekMatcher> nextWeekCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.LastMonthMatcher> lastMonthCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.ThisMonthMatcher> thisMonthCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.NextMonthMatcher> nextMonthCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.LastQuarterMatcher> lastQuarterCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.ThisQuarterMatcher> thisQuarterCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.NextQuarterMatcher> nextQuarterCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.LastYearMatcher> lastYearCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.ThisYearMatcher> thisYearCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.NextYearMatcher> nextYearCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedQuarterMatcher> quarter1Cascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedQuarterMatcher> quarter2Cascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedQuarterMatcher> quarter3Cascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedQuarterMatcher> quarter4Cascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> januaryCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> februaryCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> marchCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> aprilCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> mayCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> juneCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> julyCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> augustCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> septemberCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> octoberCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> novemberCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.SpecifiedMonthMatcher> decemberCascadeur;
        static DynamicFilter.DynamicFilterCascadeur<DynamicFilter.YearToDateMatcher> yearToDateCascadeur;
        /// <summary>
        /// The exclusive upper bound of a relative period as a serial number. It is set by
        /// SetCoreValue or by import, and is only written out for period types.
        /// </summary>
        internal double _maxValue;
        /// <summary>
        /// The average threshold for the two average types, or the inclusive lower serial bound for
        /// relative periods.
        /// </summary>
        internal double _value;
        /// <summary>
        /// A value outside the enum, such as -1 from an unknown Biff12 code, is kept and handled by
        /// each method's default branch.
        /// </summary>
        internal DynamicFilterType _type;

        /// <summary>
        /// Leaves every field at zero. The importers fill them from the file afterwards.
        /// </summary>
        internal DynamicFilter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DynamicFilter"/> class constructed with the specified filter type.
        /// </summary>
        /// <param name="type">Type of DynamicFilter</param>
        public DynamicFilter(DynamicFilterType type)
        {
            _type = type;
            // A new filter starts with _value 0 and _maxValue 1 until an Apply or import replaces
            // them.
            _maxValue = 1;
        }

        /// <summary>
        /// Copies the type and both stored bounds. Clone uses this, so a clone converts and exports
        /// the same bounds as its source.
        /// </summary>
        internal DynamicFilter(DynamicFilter originFilter)
        {
            this._type = originFilter._type;
            this._value = originFilter._value;
            this._maxValue = originFilter._maxValue;
        }

        /// <summary>
        /// Gets or sets the type of the DynamicFilter.
        /// </summary>
        public DynamicFilterType Type { get { return _type; } set { _type = value; } }

        /// <summary>
        /// Returns the custom filter converted from this dynamic filter.
        /// </summary>
        public CustomFilter ToCustomFilter()
        {
            // Builds the condition from the bounds stored by the last Apply or import, not from
            // the current clock. A Today filter that was last applied yesterday therefore converts
            // to yesterday's span.
            switch (_type)
            {
                case DynamicFilterType.AboveAverage:
                    // Strictly greater than the stored average, the same test AboveAverageMatcher
                    // uses.
                    return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.GreaterThan, _value));
                case DynamicFilterType.BelowAverage:
                    return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.LessThan, _value));
                case DynamicFilterType.Tomorrow:
                case DynamicFilterType.Today:
                case DynamicFilterType.Yesterday:
                case DynamicFilterType.NextWeek:
                case DynamicFilterType.ThisWeek:
                case DynamicFilterType.LastWeek:
                case DynamicFilterType.NextMonth:
                case DynamicFilterType.ThisMonth:
                case DynamicFilterType.LastMonth:
                case DynamicFilterType.NextQuarter:
                case DynamicFilterType.ThisQuarter:
                case DynamicFilterType.LastQuarter:
                case DynamicFilterType.NextYear:
                case DynamicFilterType.ThisYear:
                case DynamicFilterType.LastYear:
                case DynamicFilterType.YearToDate:
                    // A half-open range, the same one the matchers test. Example: a stored Today
                    // span of 100 and 101 becomes "at least 100 and less than 101". The third
                    // argument is passed as true for every period type.
                    return new CustomFilter(new CustomFilterCriteria(CustomFilterOperator.GreaterThanOrEqual, _value), new CustomFilterCriteria(CustomFilterOperator.LessThan, _maxValue), true);
                default:
                    // Quarter, month and unrecognised types return null, because their matchers
                    // store no bounds on the filter.
                    return null;
            }
        }

        /// <summary>
        ///  Returns the average of the cells defined by the range.
        /// </summary>
        /// <param name="worksheet">The worksheet containing the range to calculate.</param>
        /// <param name="column">The column index of the first cell of the range to calculate.</param>
        /// <param name="row">The row index of the first cell of the range to calculate.</param>
        /// <param name="row2">The row index of the last cell of the range to calculate.</param>
        /// <param name="average">The value that gets the average of the cells defined by the range.</param>
        /// <returns>True if the cells defined by the range have the average of the cells; otherwise false.</returns>
        internal virtual bool CalculateThreshold(WorksheetBase worksheet, int column, int row, int row2, out double average)
        {
            // Computes the plain average of the numeric cells in one column through the calc
            // engine, using the shared evaluation context of the worksheet's workbook set.
            GettingNumberOptions options = GettingNumberOptions.Default;
            var context = worksheet._workbook._workbookSet._calcEngine._evaluationContext;
            // The error is cleared first, so that an error left over from an earlier evaluation
            // cannot make this call look failed.
            context.SetErrorDirect(CalcError.None);
            // The value Calculate returns is treated as a total and divided by count below.
            // Example: cells 2, 4 and 9 give 15 with count 3, so the average is 5.
            average = AverageFunctionExpression.Calculate(context, worksheet, row, column, row2, column, out var count, ref options, false);
            if (context.Error == CalcError.None)
            {
                // With no numeric cells, there is no average. The false result makes ApplyInternal
                // hide the whole range.
                if (count == 0)
                {
                    average = 0;
                    return false;
                }
                average /= count;
                return true;
            }
            // On an evaluation error, the error is cleared again so that it does not carry into
            // later formula work, and the average reports as unavailable.
            context.SetErrorDirect(CalcError.None);
            average = 0;
            return false;
        }

        /// <summary>
        /// Dynamic filters need nothing from the owning autofilter before they are applied.
        /// </summary>
        protected internal override void Initialize(IAutoFilterOwner container)
        {
        }

        /// <summary>
        /// Picks the shared cascadeur for the filter type and runs it over rows row to row2 of the
        /// column. A row set in filterOutList is hidden and a cleared row is kept.
        /// </summary>
        internal virtual void ApplyInternal(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            switch (_type)
            {
                case DynamicFilterType.AboveAverage:
                    {
                        DynamicFilterCascadeur<AboveAverageMatcher> dynamicFilterCascadeur = AboveAverageFilterCascadeur;
                        // The out argument writes the average straight into the shared cascadeur's
                        // CoreValue field, which Apply then passes to the matcher's SetCoreValue.
                        if (CalculateThreshold(worksheet, column, row, row2, out dynamicFilterCascadeur.CoreValue))
                        {
                            dynamicFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                            return;
                        }
                        // Without an average, no row can be above it, so every row in range is
                        // hidden.
                        filterOutList.Fill(row, row2);
                        return;
                    }

                case DynamicFilterType.BelowAverage:
                    {
                        DynamicFilterCascadeur<BelowAverageMatcher> dynamicFilterCascadeur2 = BelowAverageFilterCascadeur;
                        if (CalculateThreshold(worksheet, column, row, row2, out dynamicFilterCascadeur2.CoreValue))
                        {
                            dynamicFilterCascadeur2.Apply(worksheet, this, column, row, row2, filterOutList);
                            return;
                        }
                        // Same rule for below average: no numeric cells or an evaluation error
                        // hides the whole range.
                        filterOutList.Fill(row, row2);
                        return;
                    }

                case DynamicFilterType.Tomorrow:
                    // Each period type below goes straight to its cascadeur, whose matcher works
                    // out its own bounds from today's date and ignores CoreValue.
                    TomorrowFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Today:
                    TodayFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Yesterday:
                    YesterdayFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.NextWeek:
                    NextWeekFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.ThisWeek:
                    ThisWeekFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.LastWeek:
                    LastWeekFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.NextMonth:
                    NextMonthFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.ThisMonth:
                    ThisMonthFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.LastMonth:
                    LastMonthFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.NextQuarter:
                    NextQuarterFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.ThisQuarter:
                    ThisQuarterFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.LastQuarter:
                    LastQuarterFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.NextYear:
                    NextYearFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.ThisYear:
                    ThisYearFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.LastYear:
                    LastYearFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.YearToDate:
                    YearToDateFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Quarter1:
                    // Quarter and month cascadeurs carry the fixed quarter or month set when they
                    // were created.
                    Quarter1FilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Quarter2:
                    Quarter2FilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Quarter3:
                    Quarter3FilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.Quarter4:
                    Quarter4FilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.January:
                    JanuaryFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.February:
                    FebruaryFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.March:
                    MarchFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.April:
                    AprilFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.May:
                    MayFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.June:
                    JuneFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.July:
                    JulyFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.August:
                    AugustFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.September:
                    SeptemberFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.October:
                    OctoberFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.November:
                    NovemberFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                case DynamicFilterType.December:
                    DecemberFilterCascadeur.Apply(worksheet, this, column, row, row2, filterOutList);
                    return;

                default:
                    // An unrecognised type keeps every row in range rather than hiding them.
                    filterOutList.Clear(row, row2);
                    return;
            }
        }
        /// <summary>
        /// Sealed, so a subclass changes behaviour by overriding ApplyInternal or
        /// CalculateThreshold rather than this entry point.
        /// </summary>
        protected internal sealed override void Apply(Worksheet worksheet, int column, int row, int row2, IndexBitmap filterOutList)
        {
            ApplyInternal(worksheet, column, row, row2, filterOutList);
        }

        internal override bool CanExportToExcel(AutoFilter autoFilter)
        {
            // Every dynamic filter can be exported. Unknown types are written with the "null" type
            // token.
            return true;
        }

        /// <summary>
        /// Reads the dynamicFilter element's attributes and dispatches on the first letter of each
        /// local name: val, maxVal and type. Attributes starting with any other letter are skipped.
        /// </summary>
        internal void ImportExcel(XmlReader reader)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName[0])
                    {
                        case 'v':
                            // Parsed with the invariant culture, because the file always stores
                            // numbers with a period as the decimal separator.
                            _value = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case 'm':
                            _maxValue = double.Parse(reader.Value, SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case 't':
                            // The type token is looked up in SwitchMapper's table, and the result
                            // is written straight into _type.
                            SwitchMapper.ST_DynamicFilterType.TryGetValue(reader.Value, out _type);
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }
        }

        /// <summary>
        /// Writes one dynamicFilter element with its type token and, where the type uses them, the
        /// stored bounds.
        /// </summary>
        internal sealed override void ExportExcel(XmlWriter writer, ExportContext context)
        {
            writer.WriteStartElement("dynamicFilter");
            // This index depends on dynamicFilterTypeNames following the enum order.
            // An unrecognised type (-1) is written as the format's "null" type; the attribute is required.
            writer.WriteAttributeString("type", (uint)_type < (uint)dynamicFilterTypeNames.Length ? dynamicFilterTypeNames[(int)_type] : "null");
            // Only the average and relative-period types carry values. Quarter and month types are
            // written with the type attribute alone, since their matchers store nothing on the
            // filter.
            if (DynamicFilterType.AboveAverage <= _type && _type <= DynamicFilterType.YearToDate)
            {
                // The range test relies on the enum order: relative periods run from Tomorrow to
                // YearToDate, so maxVal is written for them but not for the two average types,
                // which only have a threshold.
                if (DynamicFilterType.Tomorrow <= _type)
                {
                    writer.WriteAttributeString("maxVal", _maxValue.ToString(SpreadsheetHelper.InvariantCultureInfo));
                }
                // val is the average threshold or the inclusive start of the period, written with
                // the invariant culture so that it reads back through ImportExcel.
                writer.WriteAttributeString("val", _value.ToString(SpreadsheetHelper.InvariantCultureInfo));
            }
            writer.WriteEndElement();
        }

        public override Filter Clone()
        {
            // Returns an independent filter with the same type and bounds. The shared static
            // cascadeurs are not copied.
            return new DynamicFilter(this);
        }
    }
}
