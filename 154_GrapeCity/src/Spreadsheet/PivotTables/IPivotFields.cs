/*
 * Read-only pivot field list, indexed either by name or by position.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotFields
    {
        int Count { get; }

        IPivotField this[string name] { get; }

        IPivotField this[int index] { get; }
    }
}
