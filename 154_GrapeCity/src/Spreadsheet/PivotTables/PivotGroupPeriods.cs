/*
 * Public time grouping units numbered 1 to 7; unlike PivotGroupBy, no member here is 0.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public enum PivotGroupPeriods : byte
    {
        Seconds=1,
        Minutes=2,
        Hours=3,
        Days=4,
        Months=5,
        Quarters=6,
        Years=7
    }
}
