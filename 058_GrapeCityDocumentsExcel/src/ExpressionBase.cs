/*
 * Formula expression with a lock state, a FormulaFormat, a sheet index and conversion to display
 * text.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface ExpressionBase
    {
        bool IsLocked { get; }
        FormulaFormat Format { get; }
        int SheetIndex { get; }
        string ToDisplayText(int index, string text);
    }
}
