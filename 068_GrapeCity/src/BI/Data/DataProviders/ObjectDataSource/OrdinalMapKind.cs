/*
 * Kinds of ordinal mapping; the values 1, 2 and 8 are distinct bits.
 */
namespace GrapeCity.BI.Data.DataProviders.ObjectDataSource
{
    internal enum OrdinalMapKind
    {
        ByName = 1,
        ByIndex,
        ByProperty = 8
    }
}
