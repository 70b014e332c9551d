/*
 * Read-only pivot table collection, indexed by position or by name.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotTables
    {
        int Count { get; }

        IPivotTable this[int index] { get; }

        IPivotTable this[string name] { get; }
    }
}
