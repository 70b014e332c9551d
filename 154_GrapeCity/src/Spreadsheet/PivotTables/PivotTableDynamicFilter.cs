/*
 * Applies date-period filters such as today, this quarter or a named month to a pivot field.
 * ResetData recomputes the period bounds _value and _maxValue from the current date as OLE
 * Automation date numbers. Apply turns the filter type into a matcher, tests each candidate value
 * against it, and hands the matching item indexes to the field. ApplyValueFiler runs Apply for
 * label-style use and refreshes the grouped node bitmaps whenever the field was or becomes
 * filtered.
 */
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotTableDynamicFilter : DynamicFilter, IPivotTableFilter
    {
        #region constructors

        internal PivotTableDynamicFilter()
            : base()
        {

        }

        /// <summary>
        /// Copies state through the base constructor, and Clone uses it to duplicate this filter.
        /// </summary>
        internal PivotTableDynamicFilter(PivotTableDynamicFilter originFilter)
            : base(originFilter)
        {
        }

        #endregion
        #region methods
        public override Filter Clone()
        {
            return new PivotTableDynamicFilter(this);
        }
        #endregion

        #region IPivotTableFilter
        /// <summary>
        /// Chooses one matcher from _type, then scans either the cache field's shared items or the
        /// pivot field's data items, depending on how grouping is filtered. Indexes of matched
        /// values are collected and passed to pivotField.Filter.
        /// </summary>
        public void Apply(PivotField pivotField, PivotFilter pivotFilter)
        {
            PivotTable pivotTable = pivotField.PivotTable;
            PivotCacheField cacheField = pivotField.CacheField;
            // When the cache field says group fields are filtered by value, shared-item values are
            // tested by position. Otherwise field items are tested through their captions.
            bool groupFieldFilterByValueOnly = cacheField.IsGroupFieldFilteredByValue();
            //if there are group items, they best to be filtered which makes more sense in PivotTable.
            //In this case, we can only use the values in shared items array.
            int fieldItemCount = groupFieldFilterByValueOnly ? cacheField.ItemCount : pivotField.GetFieldItemCount();
            DynamicArray<int> indexMatched = new DynamicArray<int>(0);
            IPivotTableFilterMatcher matcher = null;
            SpecifiedQuarterMatcher quarterMatcher;
            SpecifiedMonthMatcher monthMatcher;
            switch (_type)
            {
                // Relative-period matchers take the bounds stored by ResetData, so ResetData must
                // have run for the current day before Apply gives today's results.
                case DynamicFilterType.Tomorrow:
                    matcher = new TomorrowMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.Today:
                    matcher = new TodayMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.Yesterday:
                    matcher = new YesterdayMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.NextWeek:
                    matcher = new NextWeekMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.ThisWeek:
                    matcher = new ThisWeekMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.LastWeek:
                    matcher = new LastWeekMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.NextMonth:
                    matcher = new NextMonthMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.ThisMonth:
                    matcher = new ThisMonthMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.LastMonth:
                    matcher = new LastMonthMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.NextQuarter:
                    matcher = new NextQuarterMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.ThisQuarter:
                    matcher = new ThisQuarterMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.LastQuarter:
                    matcher = new LastQuarterMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.NextYear:
                    matcher = new NextYearMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.ThisYear:
                    matcher = new ThisYearMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.LastYear:
                    matcher = new LastYearMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.YearToDate:
                    matcher = new YearToDateMatcher(_value, _maxValue);
                    break;
                case DynamicFilterType.Quarter1:
                    // The specified-quarter and specified-month matchers are set up on a
                    // zero-initialised local before the assignment to matcher. The bound quarter
                    // or month must be set first, because the assignment puts a copy of the value
                    // into the interface variable.
                    quarterMatcher = default(SpecifiedQuarterMatcher);
                    quarterMatcher.SetQuarter(1);
                    matcher = quarterMatcher;
                    break;
                case DynamicFilterType.Quarter2:
                    quarterMatcher = default(SpecifiedQuarterMatcher);
                    quarterMatcher.SetQuarter(2);
                    matcher = quarterMatcher;
                    break;
                case DynamicFilterType.Quarter3:
                    quarterMatcher = default(SpecifiedQuarterMatcher);
                    quarterMatcher.SetQuarter(3);
                    matcher = quarterMatcher;
                    break;
                case DynamicFilterType.Quarter4:
                    quarterMatcher = default(SpecifiedQuarterMatcher);
                    quarterMatcher.SetQuarter(4);
                    matcher = quarterMatcher;
                    break;
                case DynamicFilterType.January:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(1);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.February:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(2);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.March:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(3);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.April:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(4);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.May:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(5);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.June:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(6);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.July:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(7);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.August:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(8);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.September:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(9);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.October:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(10);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.November:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(11);
                    matcher = monthMatcher;
                    break;
                case DynamicFilterType.December:
                // Any type not listed above falls through here and is treated as December.
                default:
                    monthMatcher = default(SpecifiedMonthMatcher);
                    monthMatcher.SetMonth(12);
                    matcher = monthMatcher;
                    break;
            }
            // The worksheet is passed to every IsMatched call, and the cast assumes the pivot
            // table is a SpreadsheetPivotTable.
            var worksheet = (pivotField.PivotTable as SpreadsheetPivotTable).Worksheet;
            if (groupFieldFilterByValueOnly)
            {
                for (int i = 0; i < fieldItemCount; i++)
                {
                    var sourceValue = cacheField.GetSharedItemValue(i);
                    if (matcher.IsMatched(sourceValue, worksheet))
                    {
                        indexMatched.Add(i);
                    }
                }
            }
            else
            {
                for (int i = 0; i < fieldItemCount; i++)
                {
                    var item = pivotField.GetFieldItem(i);
                    // Only data items are tested; other item types never match and are left out of
                    // the list.
                    if (item.Type == PivotItemType.Data)
                    {
                        var sourceValue = pivotField.GetCaption(i);
                        if (matcher.IsMatched(sourceValue, worksheet))
                        {
                            indexMatched.Add(i);
                        }
                    }
                }
            }

            // If every item matched, a default array is passed to clear the filter instead of
            // listing every index.
            pivotField.Filter(indexMatched._size == fieldItemCount ? default(DynamicArray<int>) : indexMatched); //reset filter
        }
        #endregion

        /// <summary>
        /// Returns false without changing anything when the pivot filter targets a measure field.
        /// Otherwise it compares the filtered state before and after Apply, and rebuilds bitmaps if
        /// either is filtered, so clearing a filter also refreshes the nodes. The result is whether
        /// the field is filtered now.
        /// </summary>
        bool IPivotTableFilter.ApplyValueFiler(PivotFilter pivotFilter, PivotCacheDefinition pivotCache, PivotLayout pivotLayout, PivotLayoutNode[] nodes, int count)
        {
            if (pivotFilter._measureField >= 0)
            {
                return false;
            }
            PivotField field = nodes[0].Field;
            bool filtered = field.IsFiltered();
            this.Apply(field, pivotFilter);
            var currFiltered = field.IsFiltered();
            if (currFiltered || filtered)
            {
                PivotTableAutoFilter.UpdateIndexBitmapFromGroupFieldSharedItems(pivotCache, nodes, count);
            }
            return currFiltered;
        }

        /// <summary>
        /// Stores each relative period as a start (_value) and an end (_maxValue). For example, if
        /// today's number is 45000, Today gives 45000 and 45001, Tomorrow 45001 and 45002, and
        /// Yesterday 44999 and 45000. Quarter and month types are not handled here and keep their
        /// earlier values.
        /// </summary>
        internal override void ResetData()
        {
            DateTime now;
            switch (_type)
            {
                case DynamicFilterType.Tomorrow:
                    double tomorrow = DateTime.Today.AddDays(1).ToOADate();
                    _value = tomorrow;
                    _maxValue = tomorrow + 1;
                    break;
                case DynamicFilterType.Today:
                    double today = DateTime.Today.ToOADate();
                    _value = today;
                    _maxValue = today + 1;
                    break;
                case DynamicFilterType.Yesterday:
                    _maxValue = DateTime.Today.ToOADate();
                    _value = this._maxValue - 1;
                    break;
                case DynamicFilterType.NextWeek:
                    // Weeks begin on the day SpreadsheetHelper.GetFirstDateOfWeek returns, and
                    // each week spans seven days from there.
                    _value = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today).AddDays(7).ToOADate();
                    _maxValue = _value + 7;
                    break;
                case DynamicFilterType.ThisWeek:
                    _value = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today).ToOADate();
                    _maxValue = _value + 7;
                    break;
                case DynamicFilterType.LastWeek:
                    // Last week ends where this week starts and begins seven days earlier.
                    _maxValue = SpreadsheetHelper.GetFirstDateOfWeek(DateTime.Today).ToOADate();
                    _value = this._maxValue - 7;
                    break;
                case DynamicFilterType.NextMonth:
                    // Month, quarter and year bounds use calendar arithmetic such as AddMonths and
                    // AddYears, not fixed day counts, so their widths vary.
                    now = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today).AddMonths(1);
                    _value = now.ToOADate();
                    _maxValue = now.AddMonths(1).ToOADate();
                    break;
                case DynamicFilterType.ThisMonth:
                    now = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today);
                    _value = now.ToOADate();
                    _maxValue = now.AddMonths(1).ToOADate();
                    break;
                case DynamicFilterType.LastMonth:

                    // Last month runs from the first day of the previous month up to the first day
                    // of this month.
                    now = SpreadsheetHelper.GetFirstDateOfMonth(DateTime.Today);
                    _maxValue = now.ToOADate();
                    _value = now.AddMonths(-1).ToOADate();
                    break;
                case DynamicFilterType.NextQuarter:
                    now = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today).AddMonths(3);
                    _value = now.ToOADate();
                    _maxValue = now.AddMonths(3).ToOADate();
                    break;
                case DynamicFilterType.ThisQuarter:
                    now = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today);
                    _value = now.ToOADate();
                    _maxValue = now.AddMonths(3).ToOADate();
                    break;
                case DynamicFilterType.LastQuarter:
                    now = SpreadsheetHelper.GetFirstDateOfQuarter(DateTime.Today);
                    _maxValue = now.ToOADate();
                    _value = now.AddMonths(-3).ToOADate();
                    break;
                case DynamicFilterType.NextYear:
                    now = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today).AddYears(1);
                    _value = now.ToOADate();
                    _maxValue = now.AddYears(1).ToOADate();
                    break;
                case DynamicFilterType.ThisYear:
                    now = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today);
                    _value = now.ToOADate();
                    _maxValue = now.AddYears(1).ToOADate();
                    break;
                case DynamicFilterType.LastYear:
                    now = SpreadsheetHelper.GetFirstDateOfYear(DateTime.Today);
                    _maxValue = now.ToOADate();
                    _value = now.AddYears(-1).ToOADate();
                    break;
                case DynamicFilterType.YearToDate:
                    // Year to date runs from the first day of this year to the start of tomorrow,
                    // so today is included.
                    now = DateTime.Today;
                    _value = SpreadsheetHelper.GetFirstDateOfYear(now).ToOADate();
                    _maxValue = now.AddDays(1).ToOADate();
                    break;
            }
        }
    }
}
