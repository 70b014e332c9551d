/*
 * Small enums for date-time parts, rows versus columns, sort direction and text sort method; each
 * numbers its members from zero in declared order.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum DateTimePart
    {
        Year,
        Month,
        Day,
        Hour,
        Minute,
        Second,
    }

    internal enum RowOrColumn
    {
        Rows,
        Columns,
    }

    internal enum SortOrder2
    {
        Ascending,
        Descending,
    }

    internal enum TextSortMethod
    {
        stroke,
        pinYin,
        none,
    }

}
