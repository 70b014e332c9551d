/*
 * Target notation for formula conversion; ToToken is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum FormulaNotation
    {
        ToToken,
        ToR1C1,
    }
}
