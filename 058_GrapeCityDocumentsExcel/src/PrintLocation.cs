/*
 * Where comments print: nowhere, at the sheet end, or in place.
 */
namespace GrapeCity.Documents.Excel
{
    public enum PrintLocation
    {
        NoComments,
        SheetEnd,
        InPlace
    }
}
