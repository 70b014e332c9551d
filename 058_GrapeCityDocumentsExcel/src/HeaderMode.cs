/*
 * Header display choice; AllHeaders, 3, equals RowHeaders | ColumnHeaders numerically.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum HeaderMode
    {
        NoHeaders,
        RowHeaders,
        ColumnHeaders,
        AllHeaders
    }
}
