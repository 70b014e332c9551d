/*
 * Target medium for sizes, screen or PDF; Worksheet4.GetDefaultSize and GetRowsHeight take it.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ExportFormat
    {
        Screen,
        Pdf,
    }
}
