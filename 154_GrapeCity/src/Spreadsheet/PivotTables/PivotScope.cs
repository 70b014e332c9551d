/*
 * Byte scopes for selection, data fields or field intersections, numbered 0 to 2.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    internal enum PivotScope : byte
    {
        Selection=0,
        DataFields=1,
        FieldIntersections=2
    }
}
