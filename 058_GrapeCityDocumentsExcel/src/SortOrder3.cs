/*
 * Sort order: Asc is 0 (the default), Desc is 1 and None is 2.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum SortOrder3
    {
        Asc = 0,
        Desc = 0x01,
        None = 0x02
    }
}
