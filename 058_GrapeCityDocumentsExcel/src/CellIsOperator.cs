/*
 * Comparison operators for cell-value rules, numbered 0 to 7, with GreaterThan as the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum CellIsOperator
    {
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Between,
        NotBetween,
        Equal,
        NotEqual,
    }
}
