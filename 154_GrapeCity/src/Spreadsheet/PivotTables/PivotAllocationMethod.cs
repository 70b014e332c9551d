/*
 * Four allocation methods stored as a byte, valued 0 to 3.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotAllocationMethod : byte
    {
        EqualAllocation,
        EqualIncrement,
        WeightedAllocation,
        WeightedIncrement
    }
}
