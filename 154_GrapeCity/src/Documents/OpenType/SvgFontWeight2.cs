/*
 * Seven consecutive int values, 0–6; the default is Value0.
 */
namespace GrapeCity.Documents.OpenType
{
    internal enum SvgFontWeight2
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5,
        Value6 = 6
    }
}
