/*
 * File formats a workbook can be opened from; unlike SaveFileFormat, it has no Pdf or Html.
 */
namespace GrapeCity.Documents.Excel
{
    public enum OpenFileFormat
    {
        Xlsx,
        Csv,
        Xlsm,
        Xltx,
        Sjs
    }
}
