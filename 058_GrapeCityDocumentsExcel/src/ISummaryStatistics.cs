/*
 * Declared without an access modifier, so it is internal; positions are ints, while the start and
 * end markers are untyped objects.
 */
namespace GrapeCity.Documents.Excel
{
    interface ISummaryStatistics
    {
        int FirstRow { get; }
        int FirstColumn { get; }
        object ColumnStart { get; }
        object ColumnEnd { get; }
        object HeaderStart { get; }
        object HeaderEnd { get; }
        object DataStart { get; }
        string DisplayName { get; }
        bool HasHeaderRow { get; }
    }
}
