/*
 * Minimal workbook context that exposes only its InvariantFormats culture; Workbook2 extends it.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface WorkbookContext3
    {
        InvariantFormats Culture { get; }
    }
}
