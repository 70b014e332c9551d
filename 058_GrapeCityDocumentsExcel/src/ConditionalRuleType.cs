/*
 * Conditional format rule kinds numbered 0 to 19; the members run alphabetically through
 * UniqueValues (17), then RowStateRule and ColumnStateRule follow, so an insertion shifts every
 * later value.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ConditionalRuleType
    {
        AboveAverage,
        BeginsWith,
        CellIs,
        ColorScale,
        ContainsBlanks,
        ContainsErrors,
        ContainsText,
        DataBar,
        DuplicateValues,
        EndsWith,
        Expression,
        IconSet,
        NotContainsBlanks,
        NotContainsErrors,
        NotContainsText,
        TimePeriod,
        Top10,
        UniqueValues,
        RowStateRule,
        ColumnStateRule
    }
}
