/*
 * Width matching choice: None is 0, Wide is 4 and Narrow is 8.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum MatchWidth
    {
        None = 0,
        Wide = 4,
        Narrow = 8,
    }
}
