/*
 * Public byte-sized field axis; Hidden is 0, so an unset value reads as Hidden.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    public enum PivotFieldOrientation : byte
    {
        Hidden = 0,
        Row = 1,
        Column = 2,
        Page = 3,
        Data = 4
    }
}
