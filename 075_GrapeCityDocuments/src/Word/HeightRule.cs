/*
 * Codes row height rules. The zero default is Auto.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum HeightRule
    {
        Auto = 0,
        Exact = 1,
        AtLeast = 2,
    }
#pragma warning restore 1591
}
