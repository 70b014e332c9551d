/*
 * Public byte codes for how a data field's values are shown. Code 0x01 is skipped, so the codes
 * run 0x00 and then 0x02 through 0x0F, and casting 1 gives no named member.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public enum PivotFieldCalculation : byte
    {
        NoCalculation = 0x00,
        DifferenceFrom = 0x02,
        PercentOf = 0x03,
        PercentDifferenceFrom = 0x04,
        RunningTotal = 0x05,
        PercentOfRow = 0x06,
        PercentOfColumn = 0x07,
        PercentOfTotal = 0x08,
        Index = 0x09,
        PercentOfParentRow = 0x0A,
        PercentOfParentColumn = 0x0B,
        PercentOfParent = 0x0C,
        PercentRunningTotal = 0x0D,
        RankAscending = 0x0E,
        RankDescending = 0x0F
    }
}
