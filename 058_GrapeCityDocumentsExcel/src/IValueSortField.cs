/*
 * Extends ISortField with value-sort settings: how numbers in text sort, the sort direction, and a
 * custom values string.
 */
namespace GrapeCity.Documents.Excel
{
    public interface IValueSortField : ISortField
    {
        SortDataOption DataOption { get; set; }
        SortOrder Order { get; set; }
        string CustomValues { get; set; }
    }
}
