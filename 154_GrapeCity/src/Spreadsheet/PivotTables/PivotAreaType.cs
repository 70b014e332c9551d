/*
 * Byte-sized kinds of pivot area; Normal is 0 and so is the default.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotAreaType : byte
    {
        Normal,
        None,
        Data,
        All,
        Origin,
        FieldButton,
        TopRight
    }
}
