/*
 * Three int values, 0–2; an unset field reads as Value0.
 */
namespace GrapeCity.Documents.OpenType
{
    internal enum SvgVisibility
    {
        Value0 = 0,
        Value1 = 1,
        Value2 = 2
    }
}
