/*
 * Bundles the settings, workbook model, culture and option objects used during calculation,
 * together with row, extra row and column offsets.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface CalcContext2
    {
        CalcSettings SheetContext { get; }
        IWorkbookModel Locale { get; }
        InvariantFormats Culture { get; }
        FormulaContext3 Options { get; }
        int RowOffset { get; }
        int ExtraRowOffset { get; }
        int ColumnOffset { get; }
    }
}
