/*
 * Static helpers that build auto-filter objects: boolean criteria, empty filter columns with a
 * column index and extension data, FilterData holding a column's collected texts, dates, fills,
 * text colours and icons, and date items tied to a single formatter.
 */
using GrapeCity.Spreadsheet.Data;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Win.AutoFilter
{
    internal class SpreadFilterUtils
    {
        public static CustomFilterCriteria CreateBoolTypeFilterCriteria(CustomFilterOperator op, bool bValue)
        {
            return new CustomFilterCriteria(op, bValue);
        }
        public static AutoFilterColumn GetAutoFilterColumnEmpty()
        {
            return AutoFilterColumn.Empty;
        }
        /// <summary>
        /// SetColumnIndex and SetObjectExtendata take the column by ref, so the caller's variable
        /// is the one changed.
        /// </summary>
        public static void SetColumnIndex(ref AutoFilterColumn autoFilterColumn, int columnIndex)
        {
            autoFilterColumn._columnIndex = columnIndex;
        }
        public static void SetObjectExtendata(ref AutoFilterColumn autoFilterColumn, object extendata)
        {
            autoFilterColumn._extendData = extendata;
        }
        public static FilterData CreateFilterData(bool blank, int textCount, int numericCount, int dateCount, bool isErrorFormatAvailable, string[] texts, FilterData.DateTimeItem[] dateTimes, GrapeCity.Spreadsheet.Formatter formatter, Fill[] fills, GrapeCity.Spreadsheet.Color[] textColors, CfIcon[] icons)
        {
            FilterData filterData = new FilterData() { _blankAvailable = blank };
            // The most common kind of value decides the type; text wins ties with numbers, and
            // dates must strictly outnumber the larger of the two. E.g. text 3, numbers 5, dates 5
            // gives Numeric.
            filterData._filterDataType = textCount < numericCount ? (numericCount < dateCount ? FilterDataType.Date : FilterDataType.Numeric) : (textCount < dateCount ? FilterDataType.Date : FilterDataType.Text);
            filterData._isErrorFormatAvailable = isErrorFormatAvailable;
            filterData._texts = texts;
            filterData._dateValues = dateTimes;
            filterData._fills = fills;
            filterData._textColors = textColors;
            filterData._icons = icons;
            filterData._primitiveItems = default(GrapeCity.CalcEngine.DynamicArray<FilterData.PrimitiveItem>);
            return filterData;
        }
        public static FilterData.DateTimeItem CreateDateTimeItem(System.DateTime dateTime, GrapeCity.Spreadsheet.IFormatter formatter)
        {
            // The item starts with a set that holds only the given formatter.
            return new FilterData.DateTimeItem(dateTime, new HashSet<GrapeCity.Spreadsheet.IFormatter> { formatter });
        }
    }
}
