/*
 * File formats a workbook can be saved as, including Pdf and Html.
 */
namespace GrapeCity.Documents.Excel
{
    public enum SaveFileFormat
    {
        Xlsx,
        Csv,
        Pdf,
        Xlsm,
        Html,
        Xltx,
        Sjs
    }
}
