/*
 * How filter conditions combine; Or is 0, so it is the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum FilterJoin
    {
        Or,
        And,
    }
}
