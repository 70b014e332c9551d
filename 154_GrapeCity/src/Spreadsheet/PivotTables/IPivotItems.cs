/*
 * Items of a pivot field, indexed by position or by name.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public interface IPivotItems
    {
        int Count { get; }

        IPivotItem this[int index] { get; }

        IPivotItem this[string name] { get; }
    }
}
