/*
 * Gives calculation code a FormulaContext3 number format and a CalcContext2 sheet.
 */
namespace GrapeCity.Documents.Excel
{
    internal interface CalcContext
    {
        FormulaContext3 NumberFormat { get; }
        CalcContext2 Sheet { get; }
    }
}
