/*
 * Text rule operators; ContainsText is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum TextRuleOperator
    {
        ContainsText,
        NotContains,
        BeginsWith,
        EndsWith
    }
}
