/*
 * Slicer-side source kinds numbered 0 to 4; unlike PivotCacheSourceType, Consolidation is 1 here
 * rather than 3.
 */
namespace GrapeCity.Spreadsheet.Slicers
{
    internal enum PivotTableSourceType : int
    {
        Database = 0,
        Consolidation = 1,
        External = 2,
        PivotTable = 3,
        Scenario = 4
    }
}
