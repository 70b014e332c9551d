/*
 * Two int values; Value0 is what an unset field holds.
 */
namespace GrapeCity.Documents.OpenType
{
    internal enum SvgDirection
    {
        Value0 = 0,
        Value1 = 1
    }
}
