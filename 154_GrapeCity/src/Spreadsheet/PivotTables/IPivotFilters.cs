/*
 * A field's pivot filters. Add takes the filter type, a data field index defaulting to -1, up to
 * two values and an optional whole-day setting.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotFilters
    {
        int Count { get; }

        IPivotFilter this[int index]{get;}

        IPivotFilter Add(PivotFilterType type, int dataFieldIndex = -1, object value1 = null, object value2 = null, bool? wholeDayFilter = null);
    }
}
