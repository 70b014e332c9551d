/*
 * Grouping units stored as bytes. Range is 0, and the time units share PivotGroupPeriods' numbers
 * 1 to 7.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotGroupBy : byte
    {
        Range=0,
        Seconds=1,
        Minutes=2,
        Hours=3,
        Days=4,
        Months=5,
        Quarters=6,
        Years=7
    }
}
