/*
 * Six int values, 0–5; cast to int, they index a six-element array.
 */
namespace GrapeCity.Documents.OpenType
{
    internal enum SvgCursor
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5
    }
}
