/*
 * Exposes the filters of one pivot field as a collection. Count and indexing are delegated to the
 * owning pivot table. Adding a filter first classifies the filter type as a value filter, which
 * needs a data field, or a label filter, which does not. It then refuses the add if the field
 * already has a filter of that kind. Otherwise it creates the filter through the pivot table and
 * refreshes the table. Each field can therefore hold at most one label filter and one value
 * filter.
 */
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotFiltersImpl : IPivotFilters
    {
        private PivotField _pivotField;

        internal PivotFiltersImpl(PivotField pivotField)
        {
            _pivotField = pivotField;
        }

        public int Count => _pivotField.PivotTable.GetFiltersCount(_pivotField);

        public IPivotFilter this[int index] => _pivotField.PivotTable.GetPivotFilters(_pivotField, index);

        IPivotFilter IPivotFilters.Add(PivotFilterType type, int dataFieldIndex = -1, object value1 = null, object value2 = null, bool? wholeDayFilter = default)
        {
            bool isLabelFilter;
            // The listed types compare aggregated data values. Every other type counts as a label
            // filter.
            switch (type)
            {
                case PivotFilterType.TopCount:
                case PivotFilterType.BottomCount:
                case PivotFilterType.TopPercent:
                case PivotFilterType.BottomPercent:
                case PivotFilterType.TopSum:
                case PivotFilterType.BottomSum:
                case PivotFilterType.ValueEquals:
                case PivotFilterType.ValueDoesNotEqual:
                case PivotFilterType.ValueIsGreaterThan:
                case PivotFilterType.ValueIsGreaterThanOrEqualTo:
                case PivotFilterType.ValueIsLessThan:
                case PivotFilterType.ValueIsLessThanOrEqualTo:
                case PivotFilterType.ValueIsBetween:
                case PivotFilterType.ValueIsNotBetween:
                    isLabelFilter = false;
                    break;
                default:
                    isLabelFilter = true;
                    break;
            }
            // A label filter never refers to a data field, so any index the caller passed is
            // discarded.
            if(isLabelFilter) { dataFieldIndex = -1; }

            // A value filter with no data field index, including the default of -1, is rejected by
            // returning null.
            if (!isLabelFilter && dataFieldIndex < 0)
            {
                return null;
            }

            var pivotTable = (SpreadsheetPivotTable)_pivotField.PivotTable;
            var existingFilter = isLabelFilter
                ? pivotTable.GetItemFilter(_pivotField.FieldIndex)
                : pivotTable.GetValueFilter(_pivotField.FieldIndex);

            // A second filter of the same kind on this field is not added, and the caller receives
            // null.
            if (existingFilter != null)
            {
                return null;
            }

            var pivotFilter = _pivotField.PivotTable.AddFilter(pivotTable.Worksheet, _pivotField.FieldIndex, type, dataFieldIndex, value1, value2, wholeDayFilter);
            // The table is refreshed only when a filter was actually created.
            pivotFilter?._pivotTable.Refresh(true);

            return pivotFilter;
        }
    }
}
