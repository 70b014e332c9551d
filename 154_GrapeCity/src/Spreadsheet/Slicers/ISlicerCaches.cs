/*
 * Slicer cache collection indexed by position or name. Add takes a table column by name or by
 * index, an optional name, and create, which defaults to true.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    public interface ISlicerCaches
    {
        int Count { get; }

        ISlicerCache this[int index] { get; }

        ISlicerCache this[string name] { get; }

        ISlicerCache Add(ITable table, string columnName, string name = null, bool create = true);

        ISlicerCache Add(ITable table, int columnIndex, string name = null, bool create = true);
    }
}
