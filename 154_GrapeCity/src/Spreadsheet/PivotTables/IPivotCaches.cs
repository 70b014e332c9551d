/*
 * Indexed list of pivot caches; a new cache is created from a table, a range object or a range
 * string.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotCaches
    {
        int Count { get; }

        IPivotCache this[int index] { get; }

        IPivotCache Create(ITable table);

        IPivotCache Create(IRange range);

        IPivotCache Create(string range);
    }
}
