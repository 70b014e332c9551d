/*
 * Cache source kinds numbered from 1, so a zero byte names none of them.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotCacheSourceType : byte
    {
        Worksheet=1,
        External=2,
        Consolidation=3,
        Scenario=4
    }
}
